/*
 * Holds a Security together with a name, an IsWhereFrom origin value and an integer sort key, all
 * readable and writable through properties. The parameterless constructor leaves every field at
 * its initializer or type default, and neither other constructor sets sortId.
 */
using System;

using Hevo.Core;

using Hevo.Util;



namespace Product.FuturePro
{
    public class TempItemInputBox
    {
        /// <summary>
        /// Stays BadSecurity until a constructor or the Securityzs setter replaces it.
        /// </summary>
        private Security security = Hevo.Core.Security.BadSecurity;
        private string name = String.Empty;  
        private Product.FuturePro.IsWhereFrom fromId;
        private int sortId;

        /// <summary>
        /// 来自接口需要序列化的函数
        /// </summary>
        public TempItemInputBox() { } 
            /// <summary>
            /// 构造函数1[品种构造]
            /// </summary>
            /// <param name="security"></param>
            /// <param name="name"></param>
            /// <param name="fromid"></param>
        public TempItemInputBox(Security security, String name, Product.FuturePro.IsWhereFrom fromid)
        {
            // No argument is checked, so a null security or name is stored as given.
            this.security = security;
            this.name = name;
            this.fromId = fromid;

        }
            /// <summary>
            /// 构造函数2[紧接构造]
            /// </summary>
            /// <param name="security"></param>
            /// <param name="name"></param>
        public TempItemInputBox(Security security, String name)
        {
            // fromId keeps the default value of its type when this overload is used.
            this.security = security;
            this.name = name;
        }
        /// <summary>
        /// (属性)
        /// </summary>
        public Security Securityzs
        {
            get { return security; }
            set { security = value; }
        }
        /// <summary>
        /// (属性)
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// (属性)
        /// </summary>
        public Product.FuturePro.IsWhereFrom FromId
        {
            get { return fromId; }
            set { fromId = value; }
        }
        /// <summary>
        /// (属性)
        /// </summary>
        public int SortId
        {
            // Starts at 0 and changes only through this setter.
            get { return sortId; }
            set { sortId = value; }
        }
  
    }

}
