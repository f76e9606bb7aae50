/*
 * Plain option record with no JSON attributes, so each property binds under its own name.
 */
using Newtonsoft.Json;
using System;

namespace Veldevel.Database.Model
{
    public class Option
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Cost { get; set; }
        public int Type { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }

    }
}
