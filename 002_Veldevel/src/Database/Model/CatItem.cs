/*
 * Holds one CAT setting as a bindable row: it maps JSON fields to properties, turns its type codes
 * into display text, and passes edit and use-flag actions on to its Owner. Edit and use-flag
 * actions only reach the screen when Owner is a UCCATSetting; otherwise they do nothing. Setting
 * UseFlag writes the matching 0/1 integer, disables the row's button, tells the owner about the
 * new value, and raises the change. A per-item DispatcherTimer turns the button back on one second
 * later.
 */
using Veldevel.Common;
using Veldevel.Views.Pages.Configs;
using Newtonsoft.Json;
using EVTELIN.Common.Printing;
using System;
using System.Windows.Input;
using System.Windows;

using System.Windows.Threading;

namespace Veldevel.Database.Model
{
    public class CatItem : System.ComponentModel.INotifyPropertyChanged
    {


        /// <summary>
        /// Backing field for EditCATCommand. It stays null until the property is first read.
        /// </summary>
        private ICommand _EditCATCommand;

        [JsonProperty("catseq")]
        public int CATSeq { get; set; }

        [JsonProperty("catname")]
        public string CATName { get; set; }
        [JsonProperty("vantype")]
        public int VANType { get; set; }
        /// <summary>
        /// Casts the stored int to the VANType enum and returns the member name. A value that
        /// matches no member is returned as its digits, for example 7 gives "7".
        /// </summary>
        public string VANTypeString
        {
            get 
            {
                return Enum.ToObject(typeof(global::EVTELIN.Common.Printing.VANType), VANType).ToString();
            }

        }
        [JsonProperty("cattype")]
        public int CATType { get; set; }
        /// <summary>
        /// Any value other than 0 counts as "V-CAT", including negatives and values outside the
        /// expected range.
        /// </summary>
        public string CATTypeString
        {
            get
            {
                if (CATType == 0)
                {
                    return "CAT";
                }
                else
                {
                    return "V-CAT";
                }
            }
        }
        [JsonProperty("catport")]
        public string CATPort { get; set; }
        [JsonProperty("baudrate")]
        public int BaudRate { get; set; }
        [JsonProperty("tid")]
        public string TID { get; set; }

        /// <summary>
        /// This private field is read from and written to JSON as "useflag", because JsonProperty
        /// makes Newtonsoft include it. The UseFlag setter keeps it at 1 or 0.
        /// </summary>
        [JsonProperty("useflag")]
        private int _useflagint;
        public string RadioGroupName { get; set; }
        public ICommand EditCATCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned after
                // that, so bindings all share one command.
                return _EditCATCommand ?? (_EditCATCommand = new RelayCommand2(EditPrinter));
            }
        }
        public int UseFlagInt { get { return _useflagint; } }
        private bool _UseFlag = true;
        /// <summary>
        /// The setter stores the bool and its integer mirror before calling UpdateUseFlag, so the
        /// owner is handed the new value. The change event is raised only after the owner call
        /// returns.
        /// </summary>
        public bool UseFlag
        {
            get { return _UseFlag; }
            set
            {
                _UseFlag = value;
                if (_UseFlag == true)
                {
                    _useflagint = 1;
                }
                else
                {
                    _useflagint = 0;    
                }
                UpdateUseFlag();
                OnPropertyChanged("UseFlag");
            }
        }
        bool _ButtonEnableFlag = true;
        public bool ButtonEnableFlag
        {
            get { return _ButtonEnableFlag; }
            set
            {
                _ButtonEnableFlag = value;
                OnPropertyChanged("ButtonEnableFlag");
            }
        }

        /// <summary>
        /// Mirrors "deleteflag" the same way _useflagint mirrors "useflag". Unlike UseFlag, the
        /// DeleteFlag setter calls no owner and starts no timer.
        /// </summary>
        [JsonProperty("deleteflag")]
        private int _deleteflagint;
        public int DeleteFlagInt {  get { return _deleteflagint; } }
        private bool _DeleteFlag;
        public bool DeleteFlag
        {
            get { return _DeleteFlag; }
            set
            {
                _DeleteFlag = value;
                if(_DeleteFlag == true)
                {
                    _deleteflagint = 1;
                }
                else
                {
                    _deleteflagint = 0;
                }
                OnPropertyChanged("DeleteFlag");
            }
        }       
        [JsonProperty("add_date")]
        public string Add_date { get; set; }
        [JsonProperty("mod_date")]
        public string Mod_date { get; set; }

        public bool ConnectFlag { get; set; }
        /// <summary>
        /// EditPrinter and UpdateUseFlag only act when this holds a UCCATSetting. Null or any other
        /// type makes both do nothing.
        /// </summary>
        public object Owner { get; set; }



        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        

        
        /// <summary>
        /// Hands the owner both the sequence number and this instance, so the popup can edit the
        /// row object directly.
        /// </summary>
        public void EditPrinter()
        {
           
            var baseViewModel = this.Owner as UCCATSetting;
          
            if (baseViewModel != null)
            {
                
                baseViewModel.EditCATPopup(this.CATSeq, this);
            }
        }
        /// <summary>
        /// Disables the button before reporting to the owner. If there is no owner, the button
        /// stays enabled and nothing is sent.
        /// </summary>
        public void UpdateUseFlag()
        {
            var baseViewModel = this.Owner as UCCATSetting;

            if (baseViewModel != null)
            {
                //버튼 disable
                TimerStart();

                baseViewModel.UpdateUseFlag(this.CATSeq, UseFlag);
            }
        }

        /// <summary>
        /// One timer per item, reused across toggles rather than created anew.
        /// </summary>
        private readonly DispatcherTimer ButtonStatetimer = new DispatcherTimer();
        public void TimerStart()
        {
            //버튼 disable
            this.ButtonEnableFlag = false;

            ButtonStatetimer.Interval = TimeSpan.FromSeconds(1);
            // The tick handler is attached on each start and detached again in the tick, so one
            // start gives one tick.
            ButtonStatetimer.Tick += new EventHandler(ButtonStatetimer_Tick);
            ButtonStatetimer.Start();
        }


        /// <summary>
        /// Fires once the one-second interval has elapsed. It re-enables the button, detaches
        /// itself and stops the timer, which makes the timer act as a one-shot.
        /// </summary>
        void ButtonStatetimer_Tick(object sender, EventArgs e)
        {
            this.ButtonEnableFlag = true;
            ButtonStatetimer.Tick -= new EventHandler(ButtonStatetimer_Tick);
            ButtonStatetimer.Stop();


        }
       
    }
}
