// Part of the stand-in for the host's SDK (QBFC8Lib): one object of any interface in
// Interfaces.cs, kept as one XML element. A request built through it writes its XML, and a
// response, a ret or an event read through it reads theirs: a member is the child element of its
// name, and a member whose element is missing reads as null, as an unset field does.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using System.Xml.Linq;

namespace QBFC8Lib
{
    internal sealed class QbNode : RealProxy, IRemotingTypeInfo
    {
        private readonly Type type;
        private readonly XElement element;
        // Requests create the elements they are asked for; responses and events only read.
        private readonly bool building;

        private QbNode(Type type, XElement element, bool building)
            : base(type)
        {
            this.type = type;
            this.element = element;
            this.building = building;
        }

        public static T Build<T>(XElement element)
        {
            return (T)new QbNode(typeof(T), element, true).GetTransparentProxy();
        }

        public static T Read<T>(XElement element)
        {
            return (T)new QbNode(typeof(T), element, false).GetTransparentProxy();
        }

        public static XElement ElementOf(object node)
        {
            return ((QbNode)RemotingServices.GetRealProxy(node)).element;
        }

        public string TypeName
        {
            get { return this.type.FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsAssignableFrom(this.type);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            object result = null;

            switch (method.Name)
            {
                case "GetValue":
                    result = Parse(this.element.Value, method.ReturnType);
                    break;
                case "SetValue":
                    this.element.Value = Format(args[0]);
                    break;
                case "Add":
                    this.element.Add(new XElement(this.ItemName, Format(args[0])));
                    break;
                case "Append":
                    XElement item = new XElement(this.ItemName);
                    this.element.Add(item);
                    result = this.Wrap(method.ReturnType, item);
                    break;
                case "get_Count":
                    result = this.element.Elements().Count();
                    break;
                case "GetAt":
                    result = this.Wrap(method.ReturnType, this.element.Elements().ElementAt((int)args[0]));
                    break;
                case "ClearRequests":
                    this.Child("RequestList").RemoveNodes();
                    break;
                case "ToXMLString":
                    // Gives only this element's XML, while QBFC's ToXMLString gives a whole qbXML
                    // document, with the XML declaration and the qbxml version instruction before
                    // a QBXML root around the message set.
                    result = this.element.ToString();
                    break;
                case "Verify":
                    args = new object[] { CompanyFile.Verify(this.element) };
                    break;
                default:
                    if (method.Name.StartsWith("Append"))
                    {
                        XElement request = new XElement(method.Name.Substring("Append".Length));
                        this.Child("RequestList").Add(request);
                        result = this.Wrap(method.ReturnType, request);
                    }
                    else if (method.Name.StartsWith("set_"))
                    {
                        this.Child(method.Name.Substring(4)).Value = Format(args[0]);
                    }
                    else
                    {
                        result = this.Get(method.Name.Substring(4), method.ReturnType);
                    }
                    break;
            }
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// A list element holds items named after it: MenuItemList holds MenuItem elements.
        /// </summary>
        private string ItemName
        {
            get
            {
                string name = this.element.Name.LocalName;
                return name.EndsWith("List") ? name.Substring(0, name.Length - 4) : name + "Item";
            }
        }

        private XElement Child(string name)
        {
            XElement child = this.element.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                this.element.Add(child);
            }
            return child;
        }

        private object Get(string name, Type returnType)
        {
            XElement child = this.element.Element(name);
            if (returnType.IsInterface || returnType == typeof(object))
            {
                if (child == null && this.building)
                {
                    child = this.Child(name);
                }
                return child == null ? null : this.Wrap(returnType, child);
            }
            if (child == null)
            {
                return returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
            }
            return Parse(child.Value, returnType);
        }

        /// <summary>
        /// An element that names its type (a response's Detail) is read as that type.
        /// </summary>
        private object Wrap(Type returnType, XElement child)
        {
            string typeName = (string)child.Attribute("type");
            Type type = typeName == null ? returnType : typeof(QbNode).Assembly.GetType("QBFC8Lib." + typeName, true);
            return new QbNode(type, child, this.building).GetTransparentProxy();
        }

        private static object Parse(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(bool))
            {
                return XmlConvert.ToBoolean(text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Format(object value)
        {
            if (value is bool)
            {
                return XmlConvert.ToString((bool)value);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
