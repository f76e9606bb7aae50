/*
 * Holds one row of print form settings for a settings view: sequence, form and detail types with
 * their display text and visibility, a use flag with its text, boldness, font size and four
 * size-mode flags.
 */
using System;
using System.Windows;
using System.ComponentModel;
using log4net;
using System.Windows.Controls;
using Veldevel.Database;
using Veldevel.Common;

namespace Veldevel.ViewModel.Config
{
    public class SettingBodyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These are auto-properties, so assigning them raises no PropertyChanged; a bound view
        /// sees only the values present when it reads them.
        /// </summary>
        public int Printformseq { get; set; }
        public int Printformtype { get; set; }
        public Visibility PrintformtypeVisibility { get; set; }
        public int Printformdetailtype { get; set; }
        public string PrintformdetailtypeText { get; set; }
        public bool Useflag { get; set; }
        public string UseflagText { get; set; }
        public bool Boldflag { get; set; }
        public int Fontsize { get; set; }
        public Boolean Normal { get; set; }
        public Boolean DoubleWidth { get; set; }
        public Boolean DoubleHeight { get; set; }
        public Boolean DoubleWidthHeight { get; set; }

        public SettingBodyModel()
        {

        }
    }
}
