// Part of the stand-in for the host's SDK (QBFC8Lib), and a plain stand-in for the host itself:
// the company open in the host is one XML file (stubs/company.xml shows its format). Each request
// of a message set is answered from that file, and what a request changes is written back to it.
// Status 0 is success; 1 means that nothing matched, 2 that the object already exists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QBFC8Lib
{
    internal static class CompanyFile
    {
        // The requests this stand-in processes, each with the fields it cannot go without.
        private static readonly Dictionary<string, string> requiredFields = new Dictionary<string, string>
        {
            { "CompanyQueryRq", "" },
            { "CustomerQueryRq", "" },
            { "VendorQueryRq", "" },
            { "EmployeeQueryRq", "" },
            { "InvoiceQueryRq", "" },
            { "DataExtDefQueryRq", "" },
            { "DataExtDefAddRq", "OwnerID DataExtName DataExtType" },
            { "DataExtAddRq", "OwnerID DataExtName OtherDataExtType DataExtValue" },
            { "DataExtModRq", "OwnerID DataExtName OtherDataExtType DataExtValue" },
            { "InvoiceAddRq", "RefNumber" },
            { "InvoiceModRq", "TxnID" },
            { "TxnDelRq", "TxnDelType TxnID" },
            { "UIEventSubscriptionAddRq", "SubscriberID ProgID CompanyFileEventOperation" },
            { "UIExtensionSubscriptionAddRq", "SubscriberID ProgID MenuText EventTag" },
            { "DataEventSubscriptionAddRq", "SubscriberID ProgID" },
            { "UIEventSubscriptionQueryRq", "SubscriberID" },
            { "UIExtensionSubscriptionQueryRq", "SubscriberID" },
            { "DataEventSubscriptionQueryRq", "SubscriberID" },
            { "SubscriptionDelRq", "SubscriberID SubscriptionType" },
        };

        private static readonly Dictionary<string, string> subscriptionKinds = new Dictionary<string, string>
        {
            { "stUI", "UIEventSubscription" },
            { "stUIExtension", "UIExtensionSubscription" },
            { "stData", "DataEventSubscription" },
        };

        /// <summary>
        /// Returns null when every request can be processed, else what is wrong with the first
        /// one that cannot.
        /// </summary>
        public static string Verify(XElement requestSet)
        {
            foreach (XElement request in Requests(requestSet))
            {
                string name = request.Name.LocalName;
                if (!requiredFields.ContainsKey(name))
                {
                    return string.Format("{0} is not supported.", name);
                }
                foreach (string field in requiredFields[name].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (string.IsNullOrWhiteSpace(Value(request, field)))
                    {
                        return string.Format("{0}: {1} is missing.", name, field);
                    }
                }
            }
            return null;
        }

        public static XElement Process(XElement requestSet, string path, string responseName)
        {
            XDocument document = XDocument.Load(path);
            string before = document.ToString();
            XElement responses = new XElement("ResponseList");
            int requestId = 0;
            // Every request of the set is answered, even after one fails, and the set's OnError
            // value is not read; QuickBooks stops at the first error when OnError is roeStop.
            foreach (XElement request in Requests(requestSet))
            {
                XElement response = new XElement("Response", new XElement("RequestID", requestId++));
                try
                {
                    XElement detail = Answer(request, document.Root);
                    response.Add(new XElement("StatusCode", 0), new XElement("StatusMessage", "Status OK"), detail);
                }
                catch (StatusException error)
                {
                    response.Add(new XElement("StatusCode", error.StatusCode), new XElement("StatusMessage", error.Message));
                }
                responses.Add(response);
            }
            if (document.ToString() != before)
            {
                document.Save(path);
            }
            return new XElement(responseName, responses);
        }

        private static IEnumerable<XElement> Requests(XElement requestSet)
        {
            XElement requestList = requestSet.Element("RequestList");
            return requestList == null ? Enumerable.Empty<XElement>() : requestList.Elements();
        }

        private static XElement Answer(XElement request, XElement company)
        {
            string name = request.Name.LocalName;
            switch (name)
            {
                case "CustomerQueryRq":
                case "VendorQueryRq":
                case "EmployeeQueryRq":
                case "InvoiceQueryRq":
                    return Query(request, company, name.Replace("QueryRq", ""));
                case "CompanyQueryRq":
                    return CompanyRet(request, company);
                case "DataExtDefQueryRq":
                    List<string> owners = request.Descendants("OwnerID").Select(owner => owner.Value).ToList();
                    if (!company.Elements("DataExtDef").Any(def => owners.Count == 0 || owners.Contains(Value(def, "OwnerID"))))
                    {
                        throw new StatusException(1, "No private field is defined for this owner.");
                    }
                    // The stub answers a match with status 0 and no detail, whereas QuickBooks
                    // returns the matching DataExtDefRet entries.
                    return null;
                case "DataExtDefAddRq":
                    if (Field(company, "DataExtDef", request) != null)
                    {
                        throw new StatusException(2, string.Format("The private field {0} is already defined.", Value(request, "DataExtName")));
                    }
                    company.Add(new XElement("DataExtDef", request.Elements()));
                    return null;
                case "DataExtAddRq":
                    if (Field(company, "DataExtDef", request) == null)
                    {
                        throw new StatusException(1, string.Format("The private field {0} is not defined.", Value(request, "DataExtName")));
                    }
                    if (Field(company, "DataExt", request) != null)
                    {
                        throw new StatusException(2, string.Format("The private field {0} already has a value.", Value(request, "DataExtName")));
                    }
                    company.Add(new XElement("DataExt", request.Element("OwnerID"), request.Element("DataExtName"),
                        new XElement("OtherDataExtType", Value(request, "OtherDataExtType")), request.Element("DataExtValue")));
                    return null;
                case "DataExtModRq":
                    XElement field = Field(company, "DataExt", request);
                    if (field == null)
                    {
                        throw new StatusException(1, string.Format("The private field {0} has no value to modify.", Value(request, "DataExtName")));
                    }
                    field.SetElementValue("DataExtValue", Value(request, "DataExtValue"));
                    return null;
                case "InvoiceAddRq":
                    // The stub makes the TxnID an upper-case GUID and stores the request's
                    // children unchecked; QuickBooks assigns its own TxnID and an EditSequence.
                    XElement invoice = new XElement("Invoice", new XElement("TxnID", Guid.NewGuid().ToString().ToUpper()), request.Elements());
                    company.Add(invoice);
                    return Ret("IInvoiceRet", invoice);
                case "InvoiceModRq":
                    // Only TxnID is needed here; QuickBooks also requires the EditSequence on a
                    // mod request and rejects a stale one.
                    XElement modified = Txn(company, "Invoice", Value(request, "TxnID"));
                    foreach (XElement change in request.Elements())
                    {
                        modified.SetElementValue(change.Name, change.Value);
                    }
                    return Ret("IInvoiceRet", modified);
                case "TxnDelRq":
                    // tdtInvoice deletes an Invoice.
                    Txn(company, Value(request, "TxnDelType").Substring(3), Value(request, "TxnID")).Remove();
                    return null;
                case "SubscriptionDelRq":
                    Subscription(company, subscriptionKinds[Value(request, "SubscriptionType")], request).Remove();
                    return null;
            }

            // A subscription that is found gives status 0 and no detail here, while QuickBooks
            // returns the subscription's ret.
            if (name.EndsWith("QueryRq"))
            {
                Subscription(company, name.Replace("QueryRq", ""), request);
                return null;
            }
            string kind = name.Replace("AddRq", "");
            if (FindSubscription(company, kind, Value(request, "SubscriberID")) != null)
            {
                throw new StatusException(2, string.Format("The subscriber {0} is already subscribed.", Value(request, "SubscriberID")));
            }
            company.Add(new XElement(kind, request.Elements()));
            return null;
        }

        /// <summary>
        /// Customers, vendors, employees or invoices, narrowed by the active status and the name
        /// filter where the query sets them.
        /// </summary>
        private static XElement Query(XElement request, XElement company, string kind)
        {
            bool activeOnly = Value(request, "ActiveStatus") == ENActiveStatus.asActiveOnly.ToString();
            XElement nameFilter = request.Descendants("NameFilter").FirstOrDefault();
            // Only the name is read: the filter's MatchCriterion is ignored and the match is
            // always a case-insensitive contains, while QuickBooks also honours starts-with and
            // ends-with.
            string name = nameFilter == null ? null : Value(nameFilter, "Name");
            List<XElement> found = company.Elements(kind)
                .Where(entity => !activeOnly || (string)entity.Element("IsActive") != "false")
                .Where(entity => name == null || ((string)entity.Element("Name") ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
            if (found.Count == 0)
            {
                throw new StatusException(1, string.Format("No {0} matches the query.", kind.ToLower()));
            }
            return new XElement("Detail", new XAttribute("type", string.Format("I{0}RetList", kind)),
                found.Select(entity => new XElement(kind + "Ret", entity.Elements())));
        }

        /// <summary>
        /// The company with the private fields of the owners asked for, values as stored.
        /// </summary>
        private static XElement CompanyRet(XElement request, XElement company)
        {
            List<string> owners = request.Descendants("OwnerID").Select(owner => owner.Value).ToList();
            List<XElement> fields = company.Elements("DataExt").Where(field => owners.Contains(Value(field, "OwnerID"))).ToList();
            XElement detail = new XElement("Detail", new XAttribute("type", "ICompanyRet"));
            if (fields.Count > 0)
            {
                detail.Add(new XElement("DataExtRetList", fields.Select(field => new XElement("DataExtRet", field.Elements()))));
            }
            return detail;
        }

        private static XElement Field(XElement company, string kind, XElement request)
        {
            string ownerId = Value(request, "OwnerID");
            string name = Value(request, "DataExtName");
            return company.Elements(kind).FirstOrDefault(field => Value(field, "OwnerID") == ownerId
                && string.Equals(Value(field, "DataExtName"), name, StringComparison.OrdinalIgnoreCase));
        }

        private static XElement Txn(XElement company, string kind, string txnId)
        {
            XElement txn = company.Elements(kind).FirstOrDefault(entity => Value(entity, "TxnID") == txnId);
            if (txn == null)
            {
                throw new StatusException(1, string.Format("There is no {0} with the TxnID {1}.", kind.ToLower(), txnId));
            }
            return txn;
        }

        private static XElement Subscription(XElement company, string kind, XElement request)
        {
            XElement subscription = FindSubscription(company, kind, Value(request, "SubscriberID"));
            if (subscription == null)
            {
                throw new StatusException(1, string.Format("There is no {0} for the subscriber {1}.", kind, Value(request, "SubscriberID")));
            }
            return subscription;
        }

        private static XElement FindSubscription(XElement company, string kind, string subscriberId)
        {
            return company.Elements(kind).FirstOrDefault(subscription => Value(subscription, "SubscriberID") == subscriberId);
        }

        private static XElement Ret(string type, XElement entity)
        {
            return new XElement("Detail", new XAttribute("type", type), entity.Elements());
        }

        private static string Value(XElement element, string name)
        {
            XElement found = element.Descendants(name).FirstOrDefault();
            return found == null ? null : found.Value;
        }

        private sealed class StatusException : Exception
        {
            public StatusException(int statusCode, string message)
                : base(message)
            {
                this.StatusCode = statusCode;
            }

            public int StatusCode { get; private set; }
        }
    }
}
