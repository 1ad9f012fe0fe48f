using System;

namespace ClerkLibrary.ActiveDirectoryManagement
{
    /// <summary>
    /// Краткие данные пользователя AD, которые передаются серверу очереди при входе
    /// </summary>
    public class ADSmallUserDetail
    {
        /// <summary>
        /// Логин пользователя (sAMAccountName)
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// Имя (givenName)
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Фамилия (sn)
        /// </summary>
        public string LastName { get; set; }
        /// <summary>
        /// Инициалы (initials)
        /// </summary>
        public string InitialName { get; set; }
        /// <summary>
        /// Id роли в очереди
        /// </summary>
        public int PostId { get; set; }
    }
}
