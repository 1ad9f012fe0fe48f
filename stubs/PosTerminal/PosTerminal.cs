// Stand-in for the POS terminal, for tests and trial runs only; listens on 127.0.0.1.
// JSON of ClerkLibrary.Equipment.Models over HTTP: POST purchase makes and holds a new transaction,
// GET transactions lists the held ones, POST void and refund take a held transaction off the list
// and answer the new operation; an unknown transaction is refused with 404 and the reason as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using ClerkLibrary.Equipment.Helpers;
using ClerkLibrary.Equipment.Models;

namespace PosTerminal
{
    public class PosTerminalHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly TransactionList _transactions = new TransactionList();
        private readonly Random _random = new Random();
        private int _lastRrn;

        public PosTerminalHost(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }

                int status = 200;
                string answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    answer = Handle(context.Request.Url.Segments.Last(), body);
                }
                catch (Exception e)
                {
                    status = e is KeyNotFoundException ? 404 : 400;
                    answer = e.Message;
                }

                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = (status == 200 ? "application/json" : "text/plain") + "; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Handle(string route, string body)
        {
            switch (route)
            {
                case "purchase":
                    var purchase = JsonSerializer.Deserialize<PurchaseRequest>(body);
                    var result = NewTransaction(purchase.JobGuid, purchase.TransactionAmount, purchase.CustomerName);
                    _transactions.Add(result);
                    return JsonSerializer.Serialize(result);
                case "transactions":
                    return JsonSerializer.Serialize(_transactions);
                case "void":
                case "refund":
                    var guid = JsonSerializer.Deserialize<VoidRequest>(body).TransactionGuid;
                    var held = _transactions.FirstOrDefault(t => t.TransactionGuid == guid);
                    if (held == null)
                        throw new KeyNotFoundException("Транзакция " + guid + " не найдена");
                    _transactions.Remove(held);
                    return JsonSerializer.Serialize(NewTransaction(held.JobGuid, held.TransactionAmount, held.CustomerName));
                default:
                    throw new KeyNotFoundException("Неизвестная операция " + route);
            }
        }

        private PurchaseResult NewTransaction(Guid jobGuid, double amount, string customerName)
        {
            var now = DateTime.Now;
            return new PurchaseResult
            {
                TransactionGuid = Guid.NewGuid(),
                JobGuid = jobGuid,
                TransactionAmount = amount,
                CustomerName = customerName,
                TransactionRrn = now.ToString("yyMMdd") + (++_lastRrn).ToString("D6"),
                ApprovalCode = _random.Next(1000000).ToString("D6"),
                ResponseCode = "00",
                Date = now.ToString("yyyy-MM-dd"),
                Time = now.ToString("HH:mm:ss")
            };
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            using (new PosTerminalHost(args.Length > 0 ? args[0] : "http://127.0.0.1:8733/PosTerminal/"))
            {
                Console.WriteLine("POS terminal stand-in is listening; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
