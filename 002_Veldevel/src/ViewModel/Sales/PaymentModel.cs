/*
 * Holds one payment entry (sequence, type, card number, amount, approval number and status) as
 * auto-properties. The private OnPropertyChanged is never called, so changes send no notification.
 */
using System.ComponentModel;

namespace Veldevel.ViewModel.Sales
{
    public class PaymentModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public int Seq { get; set; }
        public string Type { get; set; }
        public string CardNo { get; set; }
        public int Price { get; set; }
        public string ApprovalNo { get; set; }
        public string Status { get; set; }

        public PaymentModel()
        {

        }
    }
}
