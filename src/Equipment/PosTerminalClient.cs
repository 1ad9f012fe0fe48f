using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Equipment.Helpers;
using ClerkLibrary.Equipment.Models;

namespace ClerkLibrary.Equipment
{
    /// <summary>
    /// The POS terminal over HTTP, the models as JSON: POST purchase, void, refund; GET transactions.
    /// Its base address is appSettings PosTerminalAddress of the library's own config.
    /// </summary>
    public class PosTerminalClient
    {
        /// <summary>
        /// payEventId of SendPosTransactionInfo: 1 purchase, 2 void, 3 refund.
        /// </summary>
        public const int PurchaseEvent = 1, VoidEvent = 2, RefundEvent = 3;

        private readonly string _baseAddress;

        public PosTerminalClient()
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            _baseAddress = configuration.AppSettings.Settings["PosTerminalAddress"].Value.TrimEnd('/') + "/";
        }

        public PurchaseResult Purchase(PurchaseRequest request)
        {
            return JsonSerializer.Deserialize<PurchaseResult>(Send("purchase", JsonSerializer.Serialize(request)));
        }

        public PurchaseResult Void(VoidRequest request)
        {
            return JsonSerializer.Deserialize<PurchaseResult>(Send("void", JsonSerializer.Serialize(request)));
        }

        public PurchaseResult Refund(RefundRequest request)
        {
            return JsonSerializer.Deserialize<PurchaseResult>(Send("refund", JsonSerializer.Serialize(request)));
        }

        public TransactionList GetTransactions()
        {
            return JsonSerializer.Deserialize<TransactionList>(Send("transactions", null));
        }

        /// <summary>
        /// Reports one answer of the terminal to IPEService (endpoint of the program's config); the
        /// request and the result (null when refused) go as JSON.
        /// </summary>
        public static void Report<TRequest>(int payEventId, TRequest request, PurchaseResult result, string retCode,
            string retCodeMessage, int extServiceId, string customerName, string customerInn, double amount,
            double commission) where TRequest : RequestBase
        {
            var client = new PEServiceClient();
            try
            {
                client.SendPosTransactionInfo(request.OrganisationGuid, request.ServiceCenterId, request.WorkplaceId,
                    request.JobGuid, payEventId, retCode, retCodeMessage, extServiceId, customerName, customerInn,
                    amount, commission, JsonSerializer.Serialize(request),
                    result == null ? null : JsonSerializer.Serialize(result));
                client.Close();
            }
            catch (Exception)
            {
                client.Abort();
                throw;
            }
        }

        /// <summary>
        /// GET without a body, POST with one. An error status with an answer becomes
        /// PosTerminalException carrying the terminal's text.
        /// </summary>
        private string Send(string route, string json)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 })
            {
                try
                {
                    if (json == null)
                        return web.DownloadString(_baseAddress + route);
                    web.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                    return web.UploadString(_baseAddress + route, json);
                }
                catch (WebException e) when (e.Response is HttpWebResponse)
                {
                    var response = (HttpWebResponse)e.Response;
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        throw new PosTerminalException(((int)response.StatusCode).ToString(), reader.ReadToEnd(), e);
                }
            }
        }
    }
}
