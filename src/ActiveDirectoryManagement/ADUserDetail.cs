/*
 * Reads a directory search result into a user's login, names, initials and group list, throwing
 * when a required attribute is missing. GetSmallUserDetail then passes the name fields on as the
 * short record.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text.RegularExpressions;
using ClerkLibrary.ActiveDirectoryManagement.Exceptions;

namespace ClerkLibrary.ActiveDirectoryManagement
{
    /// <summary>
    /// Данные пользователя AD
    /// </summary>
    public class ADUserDetail
    {
        private string _loginName;
        private string _firstName;
        private string _lastName;
        private string _initialName;
        /// <summary>
        /// Starts empty and stays empty when the user has no memberOf attribute.
        /// </summary>
        private List<string[]> _memberOfValues = new List<string[]>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="properties">Атрибуты найденного пользователя</param>
        public ADUserDetail(ResultPropertyCollection properties)
        {
            _loginName = GetProperty(properties, "sAMAccountName", true);
            _firstName = GetProperty(properties, "givenName", true);
            _lastName = GetProperty(properties, "sn", true);
            // Инициалы в AD часто не заданы
            _initialName = GetProperty(properties, "initials", false);
            // Каждое значение memberOf (DN группы) даёт массив имён из этого DN:
            // "CN=Operators,OU=Groups,DC=clerk,DC=test" -> {"Operators","Groups","clerk","test"}
            if (properties.Contains("memberOf"))
            {
                foreach (object dn in properties["memberOf"])
                {
                    // Splits only on commas not preceded by a backslash, so "CN=Smith\,
                    // J,OU=Staff" gives "CN=Smith\, J" and "OU=Staff".
                    string[] names = Regex.Split(dn.ToString(), @"(?<!\\),");
                    for (int i = 0; i < names.Length; i++)
                        names[i] = names[i].Substring(names[i].IndexOf('=') + 1).Trim().Replace("\\", "");
                    _memberOfValues.Add(names);
                }
            }
        }

        /// <summary>
        /// Группы пользователя: по массиву имён на каждое значение memberOf
        /// </summary>
        public List<string[]> MemberOfValues
        {
            get { return _memberOfValues; }
        }

        /// <summary>
        /// Метод возвращает краткие данные пользователя
        /// </summary>
        public ADSmallUserDetail GetSmallUserDetail()
        {
            // PostId is not set here and stays 0, so a caller that needs the role has to fill it
            // in.
            return new ADSmallUserDetail { LoginName = _loginName, FirstName = _firstName, LastName = _lastName, InitialName = _initialName };
        }

        private static string GetProperty(ResultPropertyCollection properties, string name, bool required)
        {
            // Only the first value is used, and an attribute that is present but has no values
            // counts as absent.
            if (properties.Contains(name) && properties[name].Count > 0)
                return properties[name][0].ToString();
            if (required)
                throw new PropertyNotFoundException("Property '" + name + "', class ADUserDetail, namespace ClerkLibrary.ActiveDirectoryManagement");
            // Optional attributes come back as an empty string, so _initialName is never null.
            return string.Empty;
        }
    }
}
