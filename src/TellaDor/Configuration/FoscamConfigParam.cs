/*
 * Stores one set of connection settings (user, password, IP address and port) as a keyed BaseParam
 * entry. Each value is a string kept in a Unity-serialized field and read or written by
 * XmlSerializer as an attribute.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class FoscamConfigParam : BaseParam
    {
        [SerializeField]
        private string _user;
        [SerializeField]
        private string _password;
        [SerializeField]
        private string _ip;
        [SerializeField]
        private string _port;
        
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the entry before it assigns
        /// the attributes.
        /// </summary>
        public FoscamConfigParam() { }

        /// <summary>
        /// Assigns the inherited key field directly instead of chaining to a BaseParam constructor,
        /// and takes no value, so the BaseParam value is whatever the parameterless base
        /// constructor leaves.
        /// </summary>
        public FoscamConfigParam(string key, string user, string password, string ip, string port)
        {
            this.key = key;
            User = user;
            Password = password;
            Ip = ip;
            Port = port;
        }

        #region atributos XmlAttribute
        [XmlAttribute("user")]
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }
        [XmlAttribute("password")]
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }
        [XmlAttribute("ip")]
        public string Ip
        {
            get
            {
                return _ip;
            }
            set
            {
                _ip = value;
            }
        }
        /// <summary>
        /// The port is kept as text; nothing here checks that it is numeric or in range.
        /// </summary>
        [XmlAttribute("port")]
        public string Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
        #endregion
    }
}
