using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ClerkLibrary.StartupManagement;
using System.DirectoryServices;
using ClerkLibrary.ActiveDirectoryManagement.Exceptions;

namespace ClerkLibrary.ActiveDirectoryManagement
{
    /// <summary>
    /// Класс автоматической авторизации
    /// </summary>
    public class AutoAuthorizer
    {
        /// <summary>
        /// Помощник для работы с AD
        /// </summary>
        private ActiveDirectoryHelper _adHelper;
        /// <summary>
        /// Детали пользователя AD
        /// </summary>
        private ADUserDetail _userDetail;
     
        private static string _portDefaultLDAP = "389";
        /// <summary>
        /// Хост организации
        /// </summary>
        private string _host;
        #region конструкторы
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="host">Хост, в данной реализации тот же, что и для соединения с сервисом AD</param>
        public AutoAuthorizer(string host) { 
            // The clerk's directory details are read once, here; Authorize reuses them unless the
            // helper or the details are null.
            _host = host;
            _adHelper = new ActiveDirectoryHelper(host);
            _userDetail = _adHelper.GetCurrentUserInfo();
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="host">Адрес сервера</param>
        /// <param name="port">Порт подключения</param>
        public AutoAuthorizer(string host,string port){
            // Same as the host-only constructor, but the helper connects on the given port.
            _host = host;
            _adHelper = new ActiveDirectoryHelper(host,port);
            _userDetail = _adHelper.GetCurrentUserInfo();
        }
        #endregion
        /// <summary>
        /// Метод возвращает статус авторизации пользователя
        /// </summary>
        /// <param name="queueSystemRoles">Список системных ролей</param>
        /// <param name="systemRoleIds">Список id системных ролей в AD</param>
        /// <returns>Статус авторизации</returns>
        public bool Authorize(string[] queueSystemRoles, int[] systemRoleIds,out int postId)
        {
            // The null port makes a rebuild, if one is needed, use the host-only helper
            // constructor.
            return this.Authorize(queueSystemRoles, systemRoleIds, this._host, null,out postId);
        }
        /// <summary>
        /// Метод возвращает статус авторизации пользователя
        /// </summary>
        /// <param name="queueSystemRoles">Список системных ролей</param>
        /// <param name="systemRoleIds">Список id системных ролей в AD</param>
        ///  <param name="host">Адрес сервера</param>
        /// <returns>Статус авторизации</returns>
        public bool Authorize(string[] queueSystemRoles, int[] systemRoleIds,string host,out int postId)
        {
            return this.Authorize(queueSystemRoles, systemRoleIds, host, null, out postId);
        }
       /// <summary>
        /// Метод возвращает статус авторизации пользователя
       /// </summary>
       /// <param name="queueSystemRoles">Список системных ролей</param>
       /// <param name="systemRoleIds">Список id системных ролей в AD</param>
       /// <param name="host">Адрес сервера</param>
       /// <param name="port">Порт подключения</param>
       /// <returns>Статус авторизации</returns>
        public bool Authorize(string[] queueSystemRoles, int[] systemRoleIds, string host, string port, out int postId)
        {
            bool authorized = false;
            postId = -1;
            // The helper is rebuilt from host and port only when helper or details are null;
            // otherwise the passed host and port are ignored.
            if ((_adHelper == null) || (_userDetail == null))
            {
                if (port != null)
                {
                    _adHelper = new ActiveDirectoryHelper(host, port);
                }
                else
                {
                    _adHelper = new ActiveDirectoryHelper(host);
                }
                _userDetail = _adHelper.GetCurrentUserInfo();
            }

            // Throws if the group list or the role list is null or empty, so an empty role list
            // never reaches the checks below.
            string[] identicRoles = this.GetIdenticRoles(_userDetail.MemberOfValues, queueSystemRoles);
            if (identicRoles.Length > 0)
            {
                // With several matches the smallest id wins; a single match is looked up directly.
                if (identicRoles.Length != 1)
                    postId = this.GetRoleWithMaxUserRights(identicRoles, queueSystemRoles, systemRoleIds);
                else
                    postId = this.GetRoleId(queueSystemRoles, systemRoleIds, identicRoles[0]);
                // Never returns false: the result is either true with a post id or an exception.
                authorized = true;
            }
            else
            {
                // A clerk who is in none of the queue roles is refused with an exception, not a
                // false result.
                throw new AccessRightsException("Namespace ManagementAD, class AutoAuthorizer, method Authorize");
            }
            return authorized;
        }
        /// <summary>
        /// Детали пользователя AD
        /// </summary>
        public ADUserDetail ADUserDetail
        {
            get
            {
                return _userDetail;
            }
        }

        #region вспомогательные функции алгоритма
        /// <summary>
        /// Метод возвращает список ролей пользователя, которые есть в системе
        /// </summary>
        /// <param name="userRoles">Список ролей пользователя</param>
        /// <param name="queueRoles">Список ролей, присутсвующих в очереди</param>
        /// <returns>Массива идентичных ролей</returns>
        private string[] GetIdenticRoles(List<string[]> userRoles, string[] queueRoles)
        {
            // Group names from every membership list are compared by exact, case-sensitive string
            // equality. Each name is kept once, in order of first appearance. Example: groups
            // [["A","B"],["B","C"]] and roles ["B","C","D"] give ["B","C"].
            string[] result = new string[0];
            if (userRoles == null)
            {
                throw new ArrayNullException("Parameter 'userRoles' , namespace ManagementAD, class AutoAuthorizer, method GetIdenticRoles");
            }
            else if (queueRoles == null)
            {
                throw new ArrayNullException("Parameter 'queueRoles' , namespace ManagementAD, class AutoAuthorizer, method GetIdenticRoles");
            }
            else if ((userRoles.Count != 0) && (queueRoles.Length != 0))
            {
                List<string> listResult = new List<string>();
                for (int mr = 0; mr < userRoles.Count; mr++)
                {
                    for (int j = 0; j < userRoles[mr].Length; j++)
                    {
                        for (int i = 0; i < queueRoles.Length; i++)
                        {
                            // A null inner array or a null group name throws
                            // NullReferenceException here.
                            if (userRoles[mr][j].Equals(queueRoles[i]))
                            {
                                if (!listResult.Contains(userRoles[mr][j]))
                                    listResult.Add(userRoles[mr][j]);
                            }
                        }
                    }
                }
                result = listResult.ToArray();
            }
            else if (userRoles.Count == 0)
            {
                throw new ArrayEmptyException("Parameter 'userRoles' , namespace ManagementAD, class AutoAuthorizer, method GetIdenticRoles");
            }
            else
            {
                throw new ArrayEmptyException("Parameter 'queueRoles' , namespace ManagementAD, class AutoAuthorizer, method GetIdenticRoles");
            }
            return result;
        }
        /// <summary>
        /// Метод возвращает id роли
        /// </summary>
        /// <param name="queueSystemRoles">Список системных ролей</param>
        /// <param name="roleIds">Список id ролей</param>
        /// <param name="role">Значение элемента ролей</param>
        /// <returns>id роли</returns>
        private int GetRoleId(string[] queueSystemRoles, int[] roleIds, string role)
        {
            int id = -1;
            string debugMessage = " method GetRoleId, class AutoAuthorizer,namespace ClerkLibrary.ActiveDiectoryManagement";
            if (queueSystemRoles == null)
            {
                throw new NullReferenceException("parameter queueSystemRoles," + debugMessage);
            }
            else if (roleIds == null)
            {
                throw new NullReferenceException("parameter roleIds," + debugMessage);
            }
            else if (role == null)
            {
                throw new NullReferenceException("parameter role," + debugMessage);
            }
            else if (queueSystemRoles.Length != roleIds.Length)
            {
                // The resource message gets the two lengths as its format arguments.
                throw new Exception(string.Format( Properties.Resources.LenShouldBeSameMsg + debugMessage, queueSystemRoles.Length, roleIds.Length));
            }
            else
            {
                for (int i = 0; i < queueSystemRoles.Length; i++)
                {
                    // The first equal name wins, and -1 is returned if none matches. A null
                    // element in queueSystemRoles throws here.
                    if (queueSystemRoles[i].Equals(role))
                    {
                        id = roleIds[i]; break;
                    }
                }
            }
            return id;
        }
        /// <summary>
        /// Метод возвращает роль с максимальными правами
        /// </summary>
        /// <param name="userRoles">Роли пользователя</param>
        /// <param name="queueSystemRoles">Список системных ролей</param> 
        /// <param name="roleIds">Массив id ролей</param>
        /// <returns>Масимальная роль</returns>
        private int GetRoleWithMaxUserRights(string[] userRoles, string[] queueSystemRoles, int[] roleIds)
        {
            int postId = -1;
            string debugMessage = " method GetRoleWithMaxUserRights, class AutoAuthorizer,namespace ClerkLibrary.ActiveDiectoryManagement";
            if (userRoles == null)
            {
                throw new NullReferenceException("parameter userRoles," + debugMessage);
            }
            else if (roleIds == null)
            {
                throw new NullReferenceException("parameter roleIds," + debugMessage);
            }
            else
            {
                int id = -1;
                if (userRoles.Length != 0)
                {
                    // A smaller id counts as higher rights. Example: matched roles with ids 5, 2
                    // and 7 give 2. A null queueSystemRoles is caught inside GetRoleId.
                    postId = this.GetRoleId(queueSystemRoles, roleIds, userRoles[0]);

                    for (int i = 1; i < userRoles.Length; i++)
                    {
                        id = this.GetRoleId(queueSystemRoles, roleIds, userRoles[i]);
                        // An unknown role (-1) never replaces the current choice.
                        if ((id < postId) && (id != -1))
                        {
                            postId = id;
                        }
                    }
                }
            }
            return postId;
        }
        #endregion
    }
}
