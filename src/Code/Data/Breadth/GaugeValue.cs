/*
 * Holds one number for data binding; each set of Value stores it and raises PropertyChanged for
 * "Value" so bound controls refresh.
 */
using System.ComponentModel;
namespace DRANOVAN.Scanner.Elements.Code.Data.Breadth
{
    public class GaugeValue : INotifyPropertyChanged
    {
        #region Value

        private double value;
        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;

                //update UI
                if (PropertyChanged != null)
                {
                    // Runs only with a subscriber, and on every set even if the number is
                    // unchanged.
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
