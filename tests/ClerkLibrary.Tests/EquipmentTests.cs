/*
 * Tests the POS terminal client against a terminal host, the queue server's record of card
 * payments, the JSON names of the terminal models and the payment dialog's OK command.
 * PosTerminalFixture starts one host per test class at the address in the library's config, and
 * the collection adds the shared QueueServerFixture. The purchase tests go through
 * PosTerminalClient, and the report test then checks what the queue server stored. The model and
 * dialog tests use neither server.
 */
using System;
using System.Configuration;
using System.Linq;
using ClerkLibrary.Common;
using ClerkLibrary.Equipment;
using ClerkLibrary.Equipment.Helpers;
using ClerkLibrary.Equipment.Models;
using ClerkLibrary.ViewModel;
using PosTerminal;
using Xunit;

namespace ClerkLibrary.Tests
{
    /// <summary>
    /// The terminal stand-in, at the address of the library's own config.
    /// </summary>
    public class PosTerminalFixture : IDisposable
    {
        /// <summary>
        /// The address is read from the config of the assembly that holds PosTerminalClient, so the
        /// host listens where that config points.
        /// </summary>
        private readonly PosTerminalHost _host = new PosTerminalHost(ConfigurationManager
            .OpenExeConfiguration(typeof(PosTerminalClient).Assembly.Location).AppSettings.Settings["PosTerminalAddress"].Value);

        public void Dispose()
        {
            _host.Dispose();
        }
    }

    /// <summary>
    /// Joining the QueueServer collection gives this class the shared QueueServerFixture as well as
    /// its own terminal host.
    /// </summary>
    [Collection("QueueServer")]
    public class EquipmentTests : IClassFixture<PosTerminalFixture>
    {
        private readonly PosTerminalClient _terminal = new PosTerminalClient();
        private readonly QueueServerFixture _queue;

        public EquipmentTests(QueueServerFixture queue)
        {
            _queue = queue;
        }

        private PurchaseResult Buy(double amount)
        {
            return _terminal.Purchase(new PurchaseRequest { JobGuid = Guid.NewGuid(), TransactionAmount = amount, CustomerName = "Иванов" });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PurchaseIsHeldUntilVoidedOrRefundedThenRefused(bool refund)
        {
            var bought = Buy(150.5);
            // A fresh purchase must appear exactly once in the terminal's transaction list, with
            // the same RRN, approval code and timestamp.
            var held = _terminal.GetTransactions().Single(t => t.TransactionGuid == bought.TransactionGuid);
            Assert.Equal(new object[] { "00", 150.5, "Иванов" }, new object[] { bought.ResponseCode, bought.TransactionAmount, bought.CustomerName });
            Assert.Equal(bought.TransactionRrn, held.TransactionRrn);
            Assert.Equal(bought.ApprovalCode, held.ApprovalCode);
            // Date and time are compared as a sum because they arrive as separate fields.
            Assert.Equal(bought.DateCalculated.Add(bought.TimeCalculated), held.DateCalculated.Add(held.TimeCalculated));

            // A refund also sends the approval code; a void needs only the transaction and the
            // amount.
            Func<PurchaseResult> cancel = () => refund
                ? _terminal.Refund(new RefundRequest { TransactionGuid = bought.TransactionGuid, TransactionAmount = 150.5, ApprovalCode = bought.ApprovalCode })
                : _terminal.Void(new VoidRequest { TransactionGuid = bought.TransactionGuid, TransactionAmount = 150.5 });
            var answer = cancel();

            Assert.Equal(150.5, answer.TransactionAmount);
            // The cancellation is a new transaction with its own RRN.
            Assert.NotEqual(bought.TransactionRrn, answer.TransactionRrn);
            Assert.DoesNotContain(_terminal.GetTransactions(), t => t.TransactionGuid == bought.TransactionGuid);
            // Cancelling a second time finds nothing, so the terminal answers 404 and the
            // exception carries that code and a not-found message.
            var refused = Assert.Throws<PosTerminalException>(cancel);
            Assert.Equal("404", refused.ResponseCode);
            Assert.Equal("Транзакция " + bought.TransactionGuid + " не найдена", refused.Message);
        }

        [Fact]
        public void PaymentOfAJobIsReportedWithItsRequestAndResultJson()
        {
            // Reset returns a fresh server state, so the single PosTransactions entry checked
            // below belongs to this test.
            var server = _queue.Reset();
            Guid job = server.Jobs.First(j => j.ServiceId == 2).Guid;
            // The amount, commission, external service and city come from the server for this job,
            // so the expected 101, 150.5 and 1.5 below are the values GetPayJobInfo returned.
            var payInfo = ActionService.Instance().GetPayJobInfo(1, 1, job);
            var request = new PurchaseRequest
            {
                OrganisationGuid = Guid.Parse(QueueServerFixture.OrgGuid), ServiceCenterId = 1, WorkplaceId = 1, JobGuid = job,
                TransactionAmount = payInfo.Amount, Commission = payInfo.Commission, ExtServiceId = payInfo.ExtServiceId,
                CityId = payInfo.CityId, CustomerName = "Сергей Котов", CustomerINN = "1234567890"
            };
            var result = _terminal.Purchase(request);

            // Report sends the request and result to the queue server, together with the event id,
            // codes and payment details.
            PosTerminalClient.Report(PosTerminalClient.PurchaseEvent, request, result, result.ResponseCode, "Одобрено",
                request.ExtServiceId, request.CustomerName, request.CustomerINN, request.TransactionAmount, request.Commission);

            var sent = server.PosTransactions.Single();
            Assert.Equal(new object[] { job, 1, "00", 101, 150.5, 1.5, "1234567890" },
                         new object[] { sent.JobGuid, sent.PayEventId, sent.RetCode, sent.ExtServiceId, sent.Amount, sent.Commission, sent.CustomerINN });
            // Request and result are stored as JSON and compared using the same serializer.
            Assert.Equal(JsonSerializer.Serialize(request), sent.PaymentParams);
            Assert.Equal(JsonSerializer.Serialize(result), sent.ReturnParams);
        }

        [Fact]
        public void ModelsKeepTheirWireNames()
        {
            // Keys are camelCase, and organisationGuid is written even though it was never set.
            string json = JsonSerializer.Serialize(new RefundRequest { ApprovalCode = "A1", TransactionRrn = "R1", WorkplaceId = 7 });
            foreach (var key in new[] { "\"approvalCode\":\"A1\"", "\"transactionRrn\":\"R1\"", "\"workplaceId\":7", "\"organisationGuid\"" })
                Assert.Contains(key, json);

            // The wire key expityDate binds to ExpiryDate, and pan binds to PAN.
            var list = JsonSerializer.Deserialize<TransactionList>("[{\"expityDate\":\"2512\",\"pan\":\"4111\",\"transactionRrn\":\"R2\"}]");
            Assert.Equal(new[] { "2512", "4111", "R2" }, new[] { list[0].ExpiryDate, list[0].PAN, list[0].TransactionRrn });
        }

        /// <summary>
        /// Each row gives the amount text, the commission text and whether the dialog closes.
        /// "150,5" and "1.5" both parse, while zero, a non-number or an empty commission keep the
        /// dialog open.
        /// </summary>
        [Theory]
        [InlineData("150,5", "1.5", true)]
        [InlineData("0", "0", false)]
        [InlineData("сто", "0", false)]
        [InlineData("10", "", false)]
        public void PaymentClosesOnlyOnAnAmountAboveZero(string amount, string commission, bool closed)
        {
            var vm = new PaymentDialogVM("Иванов", 0, 0) { AmountText = amount, CommissionText = commission };
            bool closeRaised = false, focusRaised = false;
            vm.OnRequestClose += (s, e) => closeRaised = true;
            vm.OnRequestFocus += (s, e) => focusRaised = true;

            vm.OkCommand.Execute(null);

            // Confirmation and a close request happen together; a refused entry raises a focus
            // request instead.
            Assert.Equal(new[] { closed, closed, !closed }, new[] { vm.IsConfirmed, closeRaised, focusRaised });
            if (closed)
                Assert.Equal(new[] { 150.5, 1.5 }, new[] { vm.Amount, vm.Commission });
        }
    }
}
