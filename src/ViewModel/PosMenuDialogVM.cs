/*
 * Runs the equipment menu's commands against the POS terminal client and the action service.
 * Payment takes the job given to SetCurrentJobInfo, fetches its pay info, and lets the clerk
 * confirm it in PaymentDialog before sending a purchase. Void and refund list the terminal's
 * transactions and act on the one the clerk picks. Each terminal call goes through Execute, which
 * reports the outcome and shows a message box. Connection failures arrive as WebException and are
 * shown through Alert.
 */
using System;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common;
using ClerkLibrary.Common.Commands;
using ClerkLibrary.Dialogs;
using ClerkLibrary.Equipment;
using ClerkLibrary.Equipment.Models;
using ClerkLibrary.Properties;

namespace ClerkLibrary.ViewModel
{
    /// <summary>
    /// The equipment menu: payment for the job being processed, void or refund of a transaction the
    /// terminal holds. Every answer of the terminal is reported to IPEService and shown to the clerk.
    /// </summary>
    public class PosMenuDialogVM : ViewModelBase
    {
        private readonly int _serviceCenterId;
        private readonly int _workPlaceId;
        /// <summary>
        /// Both fields are set only by SetCurrentJobInfo, and PaymentCommand's can-execute check
        /// reads them.
        /// </summary>
        private Customer _customer;
        private bool _processing;

        public event EventHandler OnRequestClose;

        public ICommand PaymentCommand { get; private set; }
        public ICommand VoidCommand { get; private set; }
        public ICommand RefundCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public PosMenuDialogVM(int serviceCenterId, int workPlaceId)
        {
            _serviceCenterId = serviceCenterId;
            _workPlaceId = workPlaceId;

            // Payment is allowed only while a job is processing and a customer is set. Void and
            // refund do not depend on the current job, because they act on transactions the
            // terminal holds.
            PaymentCommand = new RelayCommand(arg => PaymentExecute(), p => _processing && _customer != null);
            VoidCommand = new RelayCommand(arg => CancelExecute(false));
            RefundCommand = new RelayCommand(arg => CancelExecute(true));
            CloseCommand = new RelayCommand(arg => OnRequestClose?.Invoke(this, EventArgs.Empty));
        }

        public void SetCurrentJobInfo(Customer customer, bool processing)
        {
            _customer = customer;
            _processing = processing;
        }

        private void PaymentExecute()
        {
            try
            {
                // The server's amount, commission, external service and city for this job only
                // prefill the dialog. The clerk may change the amount and the commission before
                // OK.
                var payInfo = ActionService.Instance().GetPayJobInfo(_serviceCenterId, _workPlaceId, _customer.JobGuid);
                var paymentVM = new PaymentDialogVM(_customer.CustomerName, payInfo.Amount, payInfo.Commission);
                new PaymentDialog(paymentVM).ShowDialog();
                // If the dialog closes without a valid OK, IsConfirmed stays false and nothing is
                // sent to the terminal.
                if (!paymentVM.IsConfirmed) return;

                var request = NewRequest<PurchaseRequest>(_customer.JobGuid);
                request.TransactionAmount = paymentVM.Amount;
                request.Commission = paymentVM.Commission;
                request.ExtServiceId = payInfo.ExtServiceId;
                request.CityId = payInfo.CityId;
                request.CustomerName = paymentVM.CustomerName;
                // The name and INN are whatever the clerk left in the dialog. The dialog's
                // constructor never sets CustomerInn, so it is null unless the clerk typed one.
                request.CustomerINN = paymentVM.CustomerInn;
                // The event id, the external service id and the customer data are passed
                // separately, so that Execute can report them whether or not the terminal
                // approves.
                Execute(PosTerminalClient.PurchaseEvent, request, new PosTerminalClient().Purchase, request.ExtServiceId,
                        request.CustomerName, request.CustomerINN, request.TransactionAmount, request.Commission);
            }
            catch (WebException ex)
            {
                // This catch comes before the general one, so an unreachable terminal gets a fixed
                // message. The network error becomes the inner exception, which Alert shows as a
                // second part.
                Alert(new Exception("Не удалось связаться с POS-терминалом.", ex));
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// Void or refund of the transaction the clerk chooses, for its whole amount and its own job.
        /// </summary>
        private void CancelExecute(bool refund)
        {
            try
            {
                // The same client instance supplies the transaction list and performs the chosen
                // void or refund.
                var terminal = new PosTerminalClient();
                var transactions = terminal.GetTransactions();
                // With an empty list, an information box is shown and the method returns before
                // any dialog opens.
                if (transactions.Count == 0)
                {
                    MessageBox.Show("На терминале нет транзакций.", Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                var dialog = new SelectTransactionDialog(transactions);
                // ShowDialog returns a nullable bool. Convert.ToBoolean turns null into false, so
                // only an explicit true continues.
                if (!Convert.ToBoolean(dialog.ShowDialog())) return;
                // If nothing is selected, the cast yields null and the next member access throws.
                // The general catch below then shows that error through Alert.
                var transaction = (PurchaseResult)dialog.transactionsList.SelectedItem;

                if (refund)
                {
                    // A refund also carries the original transaction's RRN, approval code and
                    // additional data. Commission is never assigned, so the report gets whatever
                    // value RefundRequest starts with.
                    var request = NewRequest<RefundRequest>(transaction.JobGuid);
                    request.TransactionGuid = transaction.TransactionGuid;
                    request.TransactionAmount = transaction.TransactionAmount;
                    request.TransactionRrn = transaction.TransactionRrn;
                    request.ApprovalCode = transaction.ApprovalCode;
                    request.AdditionalData = transaction.AdditionalData;
                    // The external service id is reported as 0 and the INN as null, because a held
                    // transaction carries only the customer's name.
                    Execute(PosTerminalClient.RefundEvent, request, terminal.Refund, 0, transaction.CustomerName, null,
                            request.TransactionAmount, request.Commission);
                }
                else
                {
                    var request = NewRequest<VoidRequest>(transaction.JobGuid);
                    request.TransactionGuid = transaction.TransactionGuid;
                    request.TransactionAmount = transaction.TransactionAmount;
                    request.TransactionRrn = transaction.TransactionRrn;
                    // A void reports a commission of 0, whatever the original purchase had.
                    Execute(PosTerminalClient.VoidEvent, request, terminal.Void, 0, transaction.CustomerName, null,
                            request.TransactionAmount, 0);
                }
            }
            catch (WebException ex)
            {
                Alert(new Exception("Не удалось связаться с POS-терминалом.", ex));
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        private T NewRequest<T>(Guid jobGuid) where T : RequestBase, new()
        {
            // The configuration file next to this assembly is opened again on every request. A
            // missing OrganisationGuid key throws NullReferenceException and a malformed value
            // throws FormatException; both end in Alert through the caller's catch.
            var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            return new T
            {
                OrganisationGuid = Guid.Parse(configuration.AppSettings.Settings["OrganisationGuid"].Value),
                ServiceCenterId = _serviceCenterId,
                WorkplaceId = _workPlaceId,
                JobGuid = jobGuid
            };
        }

        /// <summary>
        /// A refusal of the terminal is reported too (without a result); a failed report does not
        /// undo the operation, the clerk is only told of it.
        /// </summary>
        private static void Execute<TRequest>(int payEventId, TRequest request, Func<TRequest, PurchaseResult> operation,
            int extServiceId, string customerName, string customerInn, double amount, double commission)
            where TRequest : RequestBase
        {
            // result stays null when the terminal refuses. That null selects the refusal text, the
            // exclamation icon and a report without a result.
            PurchaseResult result = null;
            string retCode, retCodeMessage;
            try
            {
                // Only PosTerminalException is caught here. Any other failure, such as a
                // WebException, leaves Execute before anything is reported and reaches the
                // caller's catch.
                result = operation(request);
                retCode = result.ResponseCode;
                retCodeMessage = "Одобрено";
            }
            catch (PosTerminalException e)
            {
                retCode = e.ResponseCode;
                retCodeMessage = e.Message;
            }

            // For example, an approved purchase of 1500 shows the success line, then the amount,
            // RRN and approval code on the next line. A refusal shows the terminal's message
            // instead.
            string text = result != null
                ? string.Format("Операция выполнена.{0}Сумма: {1}, RRN: {2}, код авторизации: {3}.", Environment.NewLine,
                                result.TransactionAmount, result.TransactionRrn, result.ApprovalCode)
                : "Терминал отклонил операцию: " + retCodeMessage;
            try
            {
                PosTerminalClient.Report(payEventId, request, result, retCode, retCodeMessage, extServiceId,
                                         customerName, customerInn, amount, commission);
            }
            catch (Exception e)
            {
                // The report error is appended to the same message box, so the clerk still sees
                // the operation's outcome.
                text += Environment.NewLine + "Отчёт об операции не отправлен на сервер: " + e.Message;
            }

            MessageBox.Show(text, Resources.AttentionMsg, MessageBoxButton.OK,
                            result != null ? MessageBoxImage.Information : MessageBoxImage.Exclamation);
        }

        private static void Alert(Exception ex)
        {
            // With an inner exception, the AlertMsg resource is formatted with the outer message,
            // the inner message and a newline as arguments 0, 1 and 2. Without one, only the
            // message is shown.
            MessageBox.Show(ex.InnerException != null
                                ? string.Format(Resources.AlertMsg, ex.Message, ex.InnerException.Message, Environment.NewLine)
                                : ex.Message,
                            Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
