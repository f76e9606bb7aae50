/*
 * Contract for data-access objects, each prepared by calling init with a connection string.
 */
using System;
using System.Data.SQLite;

namespace MPOSUploader.Dao
{
    public interface IDao
    {
        void init(String connStr);
    }
}
