/*
 * Holds what the payment confirmation dialog edits. The constructor fills the text fields from the
 * server's amount and commission, and OkCommand parses them back. If both values parse and are in
 * range, Amount, Commission and IsConfirmed are set and OnRequestClose is raised. Otherwise
 * ErrorText is set and OnRequestFocus is raised, and the dialog stays open.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using ClerkLibrary.Common.Commands;

namespace ClerkLibrary.ViewModel
{
    /// <summary>
    /// What the clerk confirms before a purchase. Amount and commission are typed as text and read
    /// on OK, a comma or a point as the separator.
    /// </summary>
    public class PaymentDialogVM : ViewModelBase
    {
        public event EventHandler OnRequestClose;
        public event EventHandler OnRequestFocus;

        private string _errorText;

        public ICommand OkCommand { get; private set; }

        public string CustomerName { get; set; }
        public string CustomerInn { get; set; }
        public string AmountText { get; set; }
        public string CommissionText { get; set; }

        /// <summary>
        /// Set on OK, once both values are read.
        /// </summary>
        public bool IsConfirmed { get; private set; }
        public double Amount { get; private set; }
        public double Commission { get; private set; }

        public string ErrorText
        {
            get { return _errorText; }
            private set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        public PaymentDialogVM(string customerName, double amount, double commission)
        {
            CustomerName = customerName;
            // Written with the invariant culture so that TryRead, which also parses invariantly,
            // reads the same value back. For example, 1500.5 becomes "1500.5".
            AmountText = amount.ToString(CultureInfo.InvariantCulture);
            CommissionText = commission.ToString(CultureInfo.InvariantCulture);
            OkCommand = new RelayCommand(arg => OkExecute());
        }

        private void OkExecute()
        {
            double amount, commission;
            // The conditions short-circuit, so the commission is read only once the amount has
            // parsed as a positive number. A commission of zero is accepted; an amount of zero is
            // not.
            if (!TryRead(AmountText, out amount) || amount <= 0 || !TryRead(CommissionText, out commission) || commission < 0)
            {
                ErrorText = "Сумма должна быть больше нуля, комиссия - не меньше нуля.";
                OnRequestFocus?.Invoke(this, EventArgs.Empty);
                return;
            }

            Amount = amount;
            Commission = commission;
            IsConfirmed = true;
            OnRequestClose?.Invoke(this, EventArgs.Empty);
        }

        private static bool TryRead(string text, out double value)
        {
            // "12,50" and "12.50" both give 12.5. Null text is read as empty and fails. Because a
            // comma becomes a point, a thousands separator breaks the value: "1,234.5" becomes
            // "1.234.5" and fails.
            return double.TryParse((text ?? string.Empty).Replace(',', '.'), NumberStyles.Number,
                                   CultureInfo.InvariantCulture, out value);
        }
    }
}
