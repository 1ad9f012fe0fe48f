using System;
using System.DirectoryServices;
using System.Threading.Tasks;
using ClerkLibrary.ActiveDirectoryManagement.Exceptions;

namespace ClerkLibrary.ActiveDirectoryManagement
{
    /// <summary>
    /// Помощник для работы с AD
    /// </summary>
    public class ActiveDirectoryHelper
    {
        /// <summary>
        /// Путь LDAP: LDAP://сервер[:порт][/DN базы поиска]
        /// </summary>
        private string _path;
        /// <summary>
        /// Сколько секунд ждать ответа сервера
        /// </summary>
        private const int TimeoutSeconds = 5;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="host">Сервер, за ним через '/' может идти DN базы поиска</param>
        public ActiveDirectoryHelper(string host) : this(host, null) { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="host">Сервер, за ним через '/' может идти DN базы поиска</param>
        /// <param name="port">Порт подключения</param>
        public ActiveDirectoryHelper(string host, string port)
        {
            if (string.IsNullOrEmpty(host))
                throw new NullException("Parameter 'host', class ActiveDirectoryHelper, namespace ClerkLibrary.ActiveDirectoryManagement");
            int slash = host.IndexOf('/');
            string server = slash < 0 ? host : host.Substring(0, slash);
            _path = "LDAP://" + server + (string.IsNullOrEmpty(port) ? "" : ":" + port) + (slash < 0 ? "" : host.Substring(slash));
        }

        /// <summary>
        /// Метод возвращает данные текущего пользователя Windows
        /// </summary>
        public ADUserDetail GetCurrentUserInfo()
        {
            SearchResult result;
            string debugMessage = " method GetCurrentUserInfo, class ActiveDirectoryHelper, namespace ClerkLibrary.ActiveDirectoryManagement";
            try
            {
                using (DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry(_path), "(sAMAccountName=" + Environment.UserName + ")"))
                {
                    // Поиск в Mono не знает тайм-аута: молчащий сервер ждал бы вечно.
                    // Свой поток, а не пул: занятый пул не должен съедать время ожидания
                    Task<SearchResult> search = Task.Factory.StartNew(() => searcher.FindOne(), TaskCreationOptions.LongRunning);
                    if (!search.Wait(TimeSpan.FromSeconds(TimeoutSeconds)))
                        throw new TimeoutException();
                    result = search.Result;
                }
            }
            catch (Exception ex)
            {
                throw new ConnectionLDAPChannelException(_path + ": " + ex.GetBaseException().Message + debugMessage);
            }
            if (result == null)
                throw new LDAPUserSearchException("User '" + Environment.UserName + "'," + debugMessage);
            return new ADUserDetail(result.Properties);
        }
    }
}
