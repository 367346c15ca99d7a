// Stand-in for the r_keeper 7 cash server's XML interface, written from Rk7XmlInterfaceClient and request factory
// (what they send) and Module.Rk7XmlInterface.Client's XmlSerializer DTOs (what they parse), as Agents.Pos.Velmerix.Rk.Bll calls them:
//   POST /rk7api/v0/xmlinterface.xml  RK7Query in, RK7QueryResult out; HTTP Basic auth with the data file's user (or the
//                                     http-username / http-password headers Rk7XmlInterfaceClient adds), 401 otherwise
//   POST /xitransport                 the same, from the native XITransport stand-in (stubs/XITransport), which stands in for
//                                     r_keeper's TCP transport and carries no HTTP credentials (XiTransportWrapper passes only host and port)
// Commands: GetSystemInfo, GetSystemInfo2, GetRefList, GetRefData (RefItemIdent, RefItemGUID, PropMask "items.(A,B)",
// OnlyActive, WithChildItems, PROPFILTERS: Name, Value, Masked="1" for "a|b" alternatives with * wildcards, Substring="1",
// Kind AND/OR), GetOrderList (onlyOpened, Waiter, Table, needIdents/needCodes/needNames), GetOrder, SaveOrder (a new session
// with dishes, discounts and prepays; an item sent with deleted="true" deletes the order's one), CalcOrder2 (without
// payments: the dishes split among the fiscal currencies; with payments: the lines each one pays), PayOrder (adds the
// payments, closes an order that is then fully paid and prints its check).
// Orders, versions and check numbers live in memory; the rest comes from the data file Data/rkeeper.xml.
// Errors come back as RK7QueryResult Status="Query Executing Error" ("Query Parse Error", "Bad Query Parameters") + ErrorText.
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;

    public class RKeeperStandIn : HttpStandIn
    {
        private const string XmlInterfacePath = "/rk7api/v0/xmlinterface.xml";
        private const string XiTransportPath = "/xitransport";
        private const string Opened = "1";
        private const string Closed = "6";
        private const string Deleted = "7";
        private const string NotCooked = "8";

        private static readonly XNamespace StandIn = "urn:stand-in";

        private readonly object sync = new object();
        private readonly XElement server;
        private readonly List<XElement> references;
        private readonly List<XElement> orders = new List<XElement>();
        private readonly Dictionary<string, Action<XElement, XElement>> commands;
        private readonly DateTime started = DateTime.Now;
        private int lastVersion = 1;
        private int checkNumber;

        public RKeeperStandIn(string dataDirectory)
        {
            var data = XElement.Load(Path.Combine(dataDirectory, "rkeeper.xml"));
            server = data.Element("Server");
            references = data.Element("References").Elements("Reference").ToList();
            checkNumber = (int)server.Attribute("FirstCheckNumber");
            commands = new Dictionary<string, Action<XElement, XElement>>
            {
                ["GetSystemInfo"] = GetSystemInfo,
                ["GetSystemInfo2"] = GetSystemInfo2,
                ["GetRefList"] = GetRefList,
                ["GetRefData"] = GetRefData,
                ["GetOrderList"] = GetOrderList,
                ["GetOrder"] = (command, result) => result.Add(new XElement(FindOrder(command.Element("Order")))),
                ["SaveOrder"] = SaveOrder,
                ["CalcOrder2"] = CalcOrder2,
                ["PayOrder"] = PayOrder,
            };

            foreach (var order in data.Element("Orders").Elements("Order"))
            {
                orders.Add(BuildOrder(order));
            }
        }

        /// <summary>The order as GetOrder shows it now, by its guid; null when there is none.</summary>
        public XElement FindOrder(string guid)
        {
            lock (sync)
            {
                var order = orders.FirstOrDefault(o => Same((string)o.Attribute("guid"), guid));
                return order == null ? null : new XElement(order);
            }
        }

        protected override void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod != "POST" || (path != XmlInterfacePath && path != XiTransportPath))
            {
                Reply(context, 404, "text/plain", "Not found");
                return;
            }

            if (path == XmlInterfacePath && !Authorized(context.Request))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"RK7\"");
                Reply(context, 401, "text/plain", "Unauthorized");
                return;
            }

            var body = ReadBody(context.Request);
            string answer;
            lock (sync)
            {
                answer = Execute(body);
            }

            Reply(context, 200, "text/xml; charset=utf-8", answer);
        }

        private bool Authorized(HttpListenerRequest request)
        {
            var credentials = (string)server.Attribute("User") + ":" + (string)server.Attribute("Password");
            var authorization = request.Headers["Authorization"];
            if (authorization != null)
            {
                try
                {
                    return authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) &&
                           Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())) == credentials;
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            return request.Headers["http-username"] + ":" + request.Headers["http-password"] == credentials;
        }

        private string Execute(string body)
        {
            var clock = DateTime.Now;
            var result = new XElement(
                "RK7QueryResult",
                new XAttribute("ServerVersion", (string)server.Attribute("ServerVersion")),
                new XAttribute("XmlVersion", (string)server.Attribute("XmlVersion")),
                new XAttribute("NetName", (string)server.Attribute("NetName")));
            string status = "Ok", error = null;
            try
            {
                var command = XDocument.Parse(body.TrimStart('\uFEFF')).Root?.Element("RK7CMD");
                if (command == null)
                {
                    throw new RkError("Query Parse Error", "RK7Query/RK7CMD expected");
                }

                var name = (string)command.Attribute("CMD");
                if (name == null || !commands.TryGetValue(name, out var run))
                {
                    throw new RkError("Bad Query Parameters", $"Unknown command [{name}]");
                }

                result.Add(new XAttribute("CMD", name));
                run(command, result);
            }
            catch (XmlException e)
            {
                status = "Query Parse Error";
                error = e.Message;
            }
            catch (FormatException e)
            {
                result.RemoveNodes();
                status = "Bad Query Parameters";
                error = e.Message;
            }
            catch (RkError e)
            {
                result.RemoveNodes();
                status = e.Status;
                error = e.Message;
            }

            result.Add(
                new XAttribute("Status", status),
                new XAttribute("RK7ErrorN", error == null ? 0 : 3),
                new XAttribute("DateTime", Time(DateTime.Now)),
                new XAttribute("WorkTime", (int)(DateTime.Now - clock).TotalMilliseconds),
                new XAttribute("Processed", 1));
            if (error != null)
            {
                result.Add(new XAttribute("ErrorText", error));
            }

            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" + result;
        }

        private void GetSystemInfo(XElement command, XElement result)
        {
            var restaurant = Item("Restaurants", (string)server.Attribute("Restaurant"));
            result.Add(new XElement(
                "SystemInfo",
                new XAttribute("SystemTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds),
                new XAttribute("ReqSysVer", (string)server.Attribute("XmlVersion")),
                new XAttribute("NetName", (string)server.Attribute("NetName")),
                new XAttribute("ProcessID", (string)server.Attribute("ProcessID")),
                new XAttribute("CashServerVersion", (string)server.Attribute("ServerVersion")),
                new XAttribute("ShiftDate", started.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XAttribute("RestCode", (string)restaurant.Attribute("Code")),
                RefItem("BusinessPeriod", Item("BusinessPeriods", (string)server.Attribute("BusinessPeriod"))),
                RefItem("CashGroup", Item("CashGroups", (string)server.Attribute("CashGroup"))),
                RefItem("Restaurant", restaurant)));
        }

        private void GetSystemInfo2(XElement command, XElement result)
        {
            var restaurant = Item("Restaurants", (string)server.Attribute("Restaurant"));
            result.Add(new XElement(
                "SystemInfo",
                new XAttribute("ProcessID", (string)server.Attribute("ProcessID")),
                new XAttribute("RestCode", (string)restaurant.Attribute("Code")),
                new XAttribute("uptime", Time(started)),
                RefItem("BusinessPeriod", Item("BusinessPeriods", (string)server.Attribute("BusinessPeriod"))),
                RefItem("Cash", Item("CashStations", (string)server.Attribute("CashStation"))),
                RefItem("CashGroup", Item("CashGroups", (string)server.Attribute("CashGroup"))),
                RefItem("Restaurant", restaurant),
                new XElement(
                    "CommonShift",
                    new XAttribute("ShiftDate", Time(started.Date)),
                    new XAttribute("ShiftNum", (string)server.Attribute("ShiftNum")),
                    new XAttribute("ShiftStartTime", Time(started)))));
        }

        private void GetRefList(XElement command, XElement result)
        {
            result.Add(new XElement(
                "RK7RefList",
                references.Select(r => new XElement(
                    "RK7Reference",
                    new XAttribute("RefName", (string)r.Attribute("RefName")),
                    new XAttribute("Count", r.Descendants("Item").Count()),
                    new XAttribute("DataVersion", (string)r.Attribute("DataVersion"))))));
        }

        private void GetRefData(XElement command, XElement result)
        {
            var refName = (string)command.Attribute("RefName");
            var reference = references.FirstOrDefault(r => Same((string)r.Attribute("RefName"), refName))
                            ?? throw new RkError("Bad Query Parameters", $"Unknown reference [{refName}]");
            var ident = (string)command.Attribute("RefItemIdent");
            var guid = (string)command.Attribute("RefItemGUID");
            var onlyActive = Bool(command, "OnlyActive");
            var mask = PropMask((string)command.Attribute("PropMask"));
            var filters = command.Element("PROPFILTERS")?.Elements("PROPFILTER").ToList() ?? new List<XElement>();
            var withHierarchy = ((int?)command.Attribute("WithChildItems") ?? 0) % 2 == 1;

            bool Selected(XElement item) =>
                (!onlyActive || (string)item.Attribute("Status") == "rsActive") && Matches(item, filters);

            var roots = reference.Elements("Item");
            if (!string.IsNullOrEmpty(ident) || !string.IsNullOrEmpty(guid))
            {
                roots = reference.Descendants("Item")
                    .Where(i => string.IsNullOrEmpty(guid) ? (string)i.Attribute("Ident") == ident : Same((string)i.Attribute("GUIDString"), guid))
                    .Take(1);
            }

            var items = roots.SelectMany(r => r.DescendantsAndSelf("Item")).Where(Selected).ToList();
            if (!string.IsNullOrEmpty(ident) || !string.IsNullOrEmpty(guid))
            {
                items = items.Take(1).ToList();
            }

            var idents = reference.Descendants("Item").Select(i => (int?)i.Attribute("Ident") ?? 0).DefaultIfEmpty().ToList();
            var answer = new XElement(
                "RK7Reference",
                new XAttribute("DataVersion", (string)reference.Attribute("DataVersion")),
                new XAttribute("ClassName", (string)reference.Attribute("ClassName")),
                new XAttribute("Name", (string)reference.Attribute("Name")),
                new XAttribute("MinIdent", idents.Min()),
                new XAttribute("MaxIdent", idents.Max()),
                new XAttribute("LeafCollectionCount", items.Count),
                new XElement("Items", items.Select(i => new XElement("Item", Shown(i, mask)))));

            XElement Node(XElement item)
            {
                var children = item.Elements("Item").Where(Selected).Select(Node).ToList();
                return new XElement(
                    (string)reference.Attribute("ClassName"),
                    Shown(item, mask),
                    children.Count == 0 ? null : new XElement("RIChildItems", children));
            }

            if (withHierarchy)
            {
                answer.Add(new XElement("RIChildItems", roots.Where(Selected).Select(Node)));
            }

            result.Add(answer);
        }

        private void GetOrderList(XElement command, XElement result)
        {
            var onlyOpened = Bool(command, "onlyOpened", true);
            var waiter = command.Element("Waiter");
            var table = command.Element("Table");
            var selected = orders
                .Where(o => !onlyOpened || !Bool(o, "finished"))
                .Where(o => waiter == null || !HasRef(waiter) || RefersTo(waiter, o.Element("Waiter")))
                .Where(o => table == null || !HasRef(table) || RefersTo(table, o.Element("Table")))
                .ToList();

            var needIdents = ((int?)command.Attribute("needIdents") ?? 1) != 0;
            var needCodes = ((int?)command.Attribute("needCodes") ?? 1) != 0;
            var needNames = ((int?)command.Attribute("needNames") ?? 1) != 0;

            IEnumerable<XAttribute> Names(string prefix, XElement item)
            {
                if (needIdents && item?.Attribute("id") != null)
                {
                    yield return new XAttribute(prefix + "ID", (string)item.Attribute("id"));
                }

                if (needCodes && item?.Attribute("code") != null)
                {
                    yield return new XAttribute(prefix + "Code", (string)item.Attribute("code"));
                }

                if (needNames && item?.Attribute("name") != null)
                {
                    yield return new XAttribute(prefix + "Name", (string)item.Attribute("name"));
                }
            }

            XElement Listed(XElement o)
            {
                var check = o.Descendants("PrintCheck").LastOrDefault(c => !Bool(c, "deleted"));
                return new XElement(
                    "Order",
                    new XAttribute("OrderID", (string)o.Attribute("orderIdent")),
                    new XAttribute("guid", (string)o.Attribute("guid")),
                    new XAttribute("Version", (string)o.Attribute("version")),
                    new XAttribute("OrderName", (string)o.Attribute("orderName")),
                    new XAttribute("locked", (string)o.Attribute("locked")),
                    new XAttribute("OrderSum", (string)o.Attribute("orderSum")),
                    new XAttribute("ToPaySum", (string)o.Attribute("unpaidSum")),
                    new XAttribute("PrepaySum", (string)o.Attribute("prepaySum")),
                    new XAttribute("PriceListSum", LiveDishes(o).Sum(d => (int)d.Attribute("amount"))),
                    new XAttribute("TotalPieces", (string)o.Attribute("totalPieces")),
                    new XAttribute("CreateTime", (string)o.Attribute("openTime")),
                    check == null ? null : new XAttribute("FinishTime", (string)check.Attribute("printTime")),
                    new XAttribute("Finished", (string)o.Attribute("finished")),
                    new XAttribute("Bill", o.Descendants("PrintCheck").Any(c => Bool(c, "bill") && !Bool(c, "deleted")) ? "true" : "false"),
                    Names("Table", o.Element("Table")),
                    Names("Waiter", o.Element("Waiter")),
                    Names("OrderCateg", o.Element("OrderCategory")),
                    Names("OrderType", o.Element("OrderType")),
                    Bool(o, "locked") ? new XElement("LockedByStation", o.Element("Station").Attributes()) : null);
            }

            foreach (var visit in selected.GroupBy(o => (string)o.Attribute("visit")))
            {
                result.Add(new XElement(
                    "Visit",
                    new XAttribute("VisitID", visit.Key),
                    new XAttribute("Finished", visit.All(o => Bool(o, "finished")) ? "true" : "false"),
                    new XAttribute("GuestsCount", visit.First().Element("Guests").Elements("Guest").Count()),
                    new XElement(visit.First().Element("Guests")),
                    new XElement("Orders", visit.Select(Listed))));
            }

            result.Add(new XAttribute("lastVersion", lastVersion));
        }

        private void SaveOrder(XElement command, XElement result)
        {
            var order = FindOrder(command.Element("Order"));
            if (Bool(order, "finished"))
            {
                throw new RkError($"Order {(string)order.Attribute("guid")} is closed");
            }

            if (Bool(order, "locked"))
            {
                throw new RkError($"Order {(string)order.Attribute("guid")} is locked by station {(string)order.Element("Station").Attribute("name")}");
            }

            var lockStation = command.Element("LockStation");
            if (lockStation != null && HasRef(lockStation))
            {
                Resolve("CashStations", lockStation, "Lock station");
            }

            var changed = new XElement(order);
            var added = new List<XElement>();
            foreach (var request in command.Elements("Session"))
            {
                var station = request.Element("Station") != null && HasRef(request.Element("Station"))
                    ? Resolve("CashStations", request.Element("Station"), "Station")
                    : Resolve("CashStations", changed.Element("Station"), "Station");
                var author = Employee(request.Element("Author"), "Author");
                var creator = Employee(request.Element("Creator"), "Creator") ?? author;
                var session = NewSession(changed, station, author, creator);
                var uni = (int)session.Attribute("uni") + 1;
                var items = 0;

                foreach (var dish in request.Elements("Dish"))
                {
                    var menuItem = Resolve("MenuItems", dish, "Menu item");
                    var quantity = (int?)dish.Attribute("quantity") ?? 0;
                    if (quantity <= 0)
                    {
                        throw new RkError($"Wrong quantity {quantity} of {(string)menuItem.Attribute("Name")}");
                    }

                    var price = (int?)dish.Attribute("price") ?? 0;
                    session.Add(NewDish(menuItem, quantity, price > 0 ? price : DishPrice(menuItem), uni++));
                    items++;
                }

                foreach (var discount in request.Elements("Discount"))
                {
                    if (Bool(discount, "deleted"))
                    {
                        Delete(changed, "Discount", discount);
                        continue;
                    }

                    var kind = Resolve("Discounts", discount, "Discount");
                    session.Add(new XElement(
                        "Discount",
                        RefAttributes(kind),
                        new XAttribute("uni", uni++),
                        new XAttribute("line_guid", LineGuid(discount)),
                        new XAttribute("state", Opened),
                        new XAttribute("amount", (int?)discount.Attribute("amount") ?? 0),
                        discount.Attribute("cardCode") == null ? null : new XAttribute("cardCode", (string)discount.Attribute("cardCode"))));
                    items++;
                }

                foreach (var prepay in request.Elements("Prepay"))
                {
                    if (Bool(prepay, "deleted"))
                    {
                        Delete(changed, "Prepay", prepay);
                        continue;
                    }

                    var currency = Resolve("Currencies", prepay, "Currency");
                    var amount = (int?)prepay.Attribute("amount") ?? 0;
                    if (amount < 0)
                    {
                        throw new RkError($"Wrong prepay amount {amount}");
                    }

                    session.Add(new XElement(
                        "Prepay",
                        RefAttributes(currency),
                        new XAttribute("uni", uni++),
                        new XAttribute("line_guid", LineGuid(prepay)),
                        new XAttribute("state", Opened),
                        new XAttribute("amount", amount),
                        prepay.Attribute("cardCode") == null ? null : new XAttribute("cardCode", (string)prepay.Attribute("cardCode")),
                        new XAttribute("promised", Bool(prepay, "promised") ? "true" : "false"),
                        prepay.Elements("Interface").Select(i => Known("Interfaces", i, "Interface")),
                        prepay.Elements("Reason").Where(HasRef).Select(r => Known("Reasons", r, "Reason"))));
                    items++;
                }

                if (items > 0)
                {
                    changed.Add(session);
                    added.Add(session);
                }
            }

            Store(order, changed);
            var answer = new XElement(changed);
            answer.Add(new XAttribute("basicSum", (string)changed.Attribute("orderSum")), new XAttribute("nationalSum", (string)changed.Attribute("orderSum")));
            result.Add(answer);
            result.Add(added.Select(s => new XElement("Session", s.Attribute("line_guid"), s.Attribute("sessionID"))));
        }

        private void CalcOrder2(XElement command, XElement result)
        {
            var order = FindOrder(command.Element("Order"));
            var fiscal = Reference("Currencies").Descendants("Item").Where(c => (string)c.Attribute(StandIn + "Fiscal") == "1").ToList();
            var lines = LiveDishes(order).ToList();

            // Each dish goes to the first fiscal currency that takes it.
            XElement Owner(XElement dish) => fiscal.FirstOrDefault(c =>
                c.Attribute(StandIn + "PaysFor") == null ||
                ((string)c.Attribute(StandIn + "PaysFor")).Split(' ').Contains((string)dish.Attribute("id")));

            result.Add(new XElement(order));
            var payments = command.Element("Payments")?.Elements("Pay").ToList() ?? new List<XElement>();
            if (payments.Count == 0)
            {
                result.Add(new XElement(
                    "Payments",
                    fiscal
                        .Select(c => new { Currency = c, Amount = lines.Where(l => Owner(l) == c).Sum(l => (int)l.Attribute("amount")) })
                        .Where(p => p.Amount > 0)
                        .Select(p => new XElement("Pay", RefAttributes(p.Currency), new XAttribute("amount", p.Amount)))));
                result.Add(new XElement("Bindings"));
                return;
            }

            var echoed = new XElement("Payments");
            var bindings = new XElement("Bindings");
            foreach (var pay in payments)
            {
                var currency = Resolve("Currencies", pay, "Currency");
                var remaining = (int?)pay.Attribute("amount") ?? 0;
                echoed.Add(new XElement("Pay", RefAttributes(currency), new XAttribute("amount", remaining)));
                foreach (var line in lines.Where(l => Owner(l) == currency))
                {
                    var amount = (int)line.Attribute("amount");
                    var take = Math.Min(remaining, amount);
                    if (take <= 0)
                    {
                        break;
                    }

                    bindings.Add(new XElement(
                        "Binding",
                        new XAttribute("amount", take),
                        new XAttribute("quantity", amount == 0 ? 0 : (long)(int)line.Attribute("quantity") * take / amount),
                        new XAttribute("line_guid", (string)line.Attribute("line_guid")),
                        new XAttribute("uni", (string)line.Attribute("uni")),
                        new XAttribute("currency_guid", (string)currency.Attribute("GUIDString"))));
                    remaining -= take;
                }
            }

            result.Add(echoed, bindings);
        }

        private void PayOrder(XElement command, XElement result)
        {
            var order = FindOrder(command.Element("Order"));
            if (Bool(order, "finished"))
            {
                throw new RkError($"Order {(string)order.Attribute("guid")} is already closed");
            }

            var station = Resolve("CashStations", command.Element("Station"), "Station");
            var cashier = Resolve("Employees", command.Element("Cashier"), "Cashier");
            var changed = new XElement(order);
            var session = NewSession(changed, station, cashier, cashier);
            var uni = (int)session.Attribute("uni") + 1;
            var paid = 0;
            foreach (var payment in command.Elements("Payment"))
            {
                var currency = Resolve("Currencies", payment, "Currency");
                var amount = (int?)payment.Attribute("amount") ?? 0;
                if (amount <= 0)
                {
                    throw new RkError($"Wrong payment amount {amount}");
                }

                session.Add(new XElement(
                    "Pay",
                    RefAttributes(currency),
                    new XAttribute("uni", uni++),
                    new XAttribute("line_guid", LineGuid(payment)),
                    new XAttribute("state", Opened),
                    new XAttribute("amount", amount)));
                paid += amount;
            }

            var unpaid = (int)changed.Attribute("unpaidSum");
            if (paid < unpaid)
            {
                throw new RkError($"Order {(string)order.Attribute("guid")} is not fully paid: {unpaid - paid} left to pay");
            }

            changed.Add(session);
            foreach (var item in changed.Descendants().Where(e => (string)e.Attribute("state") == Opened && !Bool(e, "deleted")))
            {
                item.SetAttributeValue("state", Closed);
            }

            var check = new XElement(
                "PrintCheck",
                new XAttribute("uni", uni),
                new XAttribute("line_guid", NewGuid()),
                new XAttribute("seat", 0),
                new XAttribute("CheckNum", checkNumber),
                new XAttribute("amount", (string)changed.Attribute("orderSum")),
                new XAttribute("deleted", "false"),
                new XAttribute("bill", "false"),
                new XAttribute("printTime", Time(DateTime.Now)),
                new XAttribute("startTime", (string)changed.Attribute("openTime")),
                RefItem("Author", cashier),
                changed.Descendants("Pay").Where(p => !Bool(p, "deleted")).Select(p => new XElement(p)),
                changed.Descendants("Prepay").Where(p => !Bool(p, "deleted")).Select(p => new XElement(p)));
            session.Add(check);
            changed.SetAttributeValue("paid", "true");
            changed.SetAttributeValue("finished", "true");
            checkNumber++;
            Store(order, changed);
            result.Add(new XElement(check));
        }

        private XElement BuildOrder(XElement data)
        {
            var openTime = started.AddMinutes(-((int?)data.Attribute("openedMinutesAgo") ?? 0));
            var waiter = Item("Employees", (string)data.Attribute("waiter"), "Code");
            var station = Item("CashStations", (string)data.Attribute("station"), "Code");
            var guests = (int?)data.Attribute("guests") ?? 1;
            var order = new XElement(
                "Order",
                new XAttribute("visit", (string)data.Attribute("visit")),
                new XAttribute("orderIdent", (string)data.Attribute("orderIdent")),
                new XAttribute("guid", (string)data.Attribute("guid")),
                new XAttribute("orderName", $"{(string)data.Attribute("visit")}/{(string)data.Attribute("orderIdent")}"),
                new XAttribute("seqNumber", (string)data.Attribute("seqNumber")),
                new XAttribute("openTime", Time(openTime)),
                new XAttribute("version", 1),
                new XAttribute("locked", Bool(data, "locked") ? "true" : "false"),
                new XAttribute("paid", "false"),
                new XAttribute("finished", "false"),
                RefItem("Creator", waiter),
                RefItem("Waiter", waiter),
                RefItem("Station", station),
                RefItem("OrderCategory", Item("OrderCategories", (string)data.Attribute("category"), "Code")),
                RefItem("OrderType", Item("OrderTypes", (string)data.Attribute("type"), "Code")),
                RefItem("Table", Item("Tables", (string)data.Attribute("table"), "Code")),
                RefItem("Restaurant", Item("Restaurants", (string)server.Attribute("Restaurant"))),
                new XElement("Guests", Enumerable.Range(1, guests).Select(g => new XElement("Guest", new XAttribute("GuestLabel", g)))));

            var session = NewSession(order, station, waiter, waiter);
            session.SetAttributeValue("startService", Time(openTime));
            var uni = (int)session.Attribute("uni") + 1;
            foreach (var dish in data.Elements("Dish"))
            {
                var menuItem = Item("MenuItems", (string)dish.Attribute("code"), "Code");
                session.Add(NewDish(menuItem, (int)dish.Attribute("quantity"), DishPrice(menuItem), uni++));
            }

            foreach (var discount in data.Elements("Discount"))
            {
                session.Add(new XElement(
                    "Discount",
                    RefAttributes(Item("Discounts", (string)discount.Attribute("code"), "Code")),
                    new XAttribute("uni", uni++),
                    new XAttribute("line_guid", NewGuid()),
                    new XAttribute("state", Opened),
                    new XAttribute("amount", (int)discount.Attribute("amount"))));
            }

            order.Add(session);
            Recalculate(order);
            return order;
        }

        private XElement NewSession(XElement order, XElement station, XElement author, XElement creator)
        {
            return new XElement(
                "Session",
                new XAttribute("uni", NextUni(order)),
                new XAttribute("line_guid", NewGuid()),
                new XAttribute("sessionID", order.Elements("Session").Count() + 1),
                new XAttribute("isDraft", "false"),
                new XAttribute("startService", Time(DateTime.Now)),
                RefItem("Station", station),
                author == null ? null : RefItem("Author", author),
                creator == null ? null : RefItem("Creator", creator));
        }

        private static XElement NewDish(XElement menuItem, int quantity, int price, int uni)
        {
            return new XElement(
                "Dish",
                RefAttributes(menuItem),
                new XAttribute("uni", uni),
                new XAttribute("line_guid", NewGuid()),
                new XAttribute("state", Opened),
                new XAttribute("price", price),
                new XAttribute("quantity", quantity),
                new XAttribute("srcQuantity", quantity),
                new XAttribute("amount", (long)price * quantity / 1000));
        }

        private int DishPrice(XElement menuItem)
        {
            var price = Reference("Prices").Elements("Item").FirstOrDefault(p =>
                (string)p.Attribute("ObjectID") == (string)menuItem.Attribute("Ident") && (string)p.Attribute("Species") == "psDish");
            return price == null ? 0 : (int)price.Attribute("Value");
        }

        private static int NextUni(XElement order)
        {
            return order.DescendantsAndSelf().Select(e => (int?)e.Attribute("uni") ?? 0).Max() + 1;
        }

        /// <summary>Marks the order's live item (by line_guid, else by its guid) deleted, as the request's deleted item says.</summary>
        private static void Delete(XElement order, string kind, XElement request)
        {
            var lineGuid = (string)request.Attribute("line_guid");
            var guid = (string)request.Attribute("guid");
            var item = order.Descendants(kind).FirstOrDefault(i => !Bool(i, "deleted") && (string)i.Attribute("state") != Deleted &&
                (string.IsNullOrEmpty(lineGuid) ? Same((string)i.Attribute("guid"), guid) : Same((string)i.Attribute("line_guid"), lineGuid)));
            if (item == null)
            {
                throw new RkError($"{kind} {(string.IsNullOrEmpty(lineGuid) ? guid : lineGuid)} not found in the order");
            }

            item.SetAttributeValue("deleted", "true");
            item.SetAttributeValue("state", Deleted);
        }

        private static IEnumerable<XElement> LiveDishes(XElement order)
        {
            return order.Elements("Session").Elements("Dish").Where(d =>
                (string)d.Attribute("state") != Deleted && (string)d.Attribute("state") != NotCooked && (int)d.Attribute("quantity") > 0);
        }

        private static void Recalculate(XElement order)
        {
            int Live(string kind) => order.Elements("Session").Descendants(kind)
                .Where(i => !Bool(i, "deleted") && i.Parent.Name != "PrintCheck")
                .Sum(i => (int?)i.Attribute("amount") ?? 0);

            var dishes = LiveDishes(order).ToList();
            var orderSum = dishes.Sum(d => (int)d.Attribute("amount")) + Live("Discount");
            order.SetAttributeValue("orderSum", orderSum);
            order.SetAttributeValue("discountSum", Live("Discount"));
            order.SetAttributeValue("prepaySum", Live("Prepay"));
            order.SetAttributeValue("unpaidSum", Math.Max(0, orderSum - Live("Prepay") - Live("Pay")));
            order.SetAttributeValue("totalPieces", dishes.Sum(d => (int)d.Attribute("quantity")) / 1000);
        }

        private void Store(XElement order, XElement changed)
        {
            Recalculate(changed);
            changed.SetAttributeValue("version", (int)order.Attribute("version") + 1);
            orders[orders.IndexOf(order)] = changed;
            lastVersion++;
        }

        private XElement FindOrder(XElement request)
        {
            var guid = (string)request?.Attribute("guid");
            var visit = (string)request?.Attribute("visit");
            var ident = (string)request?.Attribute("orderIdent");
            var order = !string.IsNullOrEmpty(guid)
                ? orders.FirstOrDefault(o => Same((string)o.Attribute("guid"), guid))
                : orders.FirstOrDefault(o => visit != "0" && (string)o.Attribute("visit") == visit && (string)o.Attribute("orderIdent") == ident);
            return order ?? throw new RkError($"Order not found (guid [{guid}], visit [{visit}], orderIdent [{ident}])");
        }

        private XElement Reference(string refName)
        {
            return references.First(r => Same((string)r.Attribute("RefName"), refName));
        }

        /// <summary>The data file's item of a reference by Ident (or another property).</summary>
        private XElement Item(string refName, string value, string property = "Ident")
        {
            return Reference(refName).Descendants("Item").FirstOrDefault(i => (string)i.Attribute(property) == value)
                   ?? throw new InvalidDataException($"rkeeper.xml: no {refName} item with {property} {value}");
        }

        /// <summary>The reference's item a request names by guid, id or code (in that order); an error when there is none.</summary>
        private XElement Resolve(string refName, XElement request, string what)
        {
            var guid = (string)request?.Attribute("guid");
            var id = (string)request?.Attribute("id");
            var code = (string)request?.Attribute("code");
            var item = !HasRef(request)
                ? null
                : Reference(refName).Descendants("Item").FirstOrDefault(i =>
                    !string.IsNullOrEmpty(guid) ? Same((string)i.Attribute("GUIDString"), guid)
                    : !string.IsNullOrEmpty(id) ? (string)i.Attribute("Ident") == id
                    : (string)i.Attribute("Code") == code);
            return item ?? throw new RkError($"{what} not found (guid [{guid}], id [{id}], code [{code}])");
        }

        private XElement Employee(XElement request, string what)
        {
            return request != null && HasRef(request) ? Resolve("Employees", request, what) : null;
        }

        /// <summary>A reference to an item of the data file, shown as r_keeper names it; an error when it names none.</summary>
        private XElement Known(string refName, XElement request, string what)
        {
            return RefItem(request.Name.LocalName, Resolve(refName, request, what));
        }

        private static bool HasRef(XElement request)
        {
            return request != null && new[] { "guid", "id", "code" }.Any(a => !string.IsNullOrEmpty((string)request.Attribute(a)));
        }

        private static bool RefersTo(XElement request, XElement item)
        {
            var guid = (string)request.Attribute("guid");
            var id = (string)request.Attribute("id");
            var code = (string)request.Attribute("code");
            return !string.IsNullOrEmpty(guid) ? Same(guid, (string)item?.Attribute("guid"))
                : !string.IsNullOrEmpty(id) ? id == (string)item?.Attribute("id")
                : code == (string)item?.Attribute("code");
        }

        private static IEnumerable<XAttribute> RefAttributes(XElement item)
        {
            foreach (var (from, to) in new[] { ("Ident", "id"), ("Code", "code"), ("GUIDString", "guid"), ("Name", "name") })
            {
                if (item.Attribute(from) != null)
                {
                    yield return new XAttribute(to, (string)item.Attribute(from));
                }
            }
        }

        private static XElement RefItem(string name, XElement item)
        {
            return new XElement(name, RefAttributes(item));
        }

        /// <summary>r_keeper's properties of an item (not the stand-in's own), only those of the PropMask when it names some.</summary>
        private static IEnumerable<XAttribute> Shown(XElement item, ICollection<string> mask)
        {
            return item.Attributes()
                .Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None)
                .Where(a => mask == null || mask.Contains(a.Name.LocalName))
                .Select(a => new XAttribute(a));
        }

        private static ICollection<string> PropMask(string propMask)
        {
            var match = Regex.Match(propMask ?? string.Empty, @"items\.\(([^)]*)\)", RegexOptions.IgnoreCase);
            if (!match.Success || match.Groups[1].Value.Trim() == "*")
            {
                return null;
            }

            return new HashSet<string>(match.Groups[1].Value.Split(',').Select(p => p.Trim()), StringComparer.OrdinalIgnoreCase);
        }

        private static bool Matches(XElement item, List<XElement> filters)
        {
            bool Match(XElement filter)
            {
                var name = (string)filter.Attribute("Name");
                var value = (string)filter.Attribute("Value") ?? string.Empty;
                var actual = item.Attributes().FirstOrDefault(a => a.Name.Namespace == XNamespace.None && Same(a.Name.LocalName, name))?.Value ?? string.Empty;
                if (Bool(filter, "Substring"))
                {
                    return actual.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                }

                if (!Bool(filter, "Masked"))
                {
                    return Same(actual, value);
                }

                return value.Split('|').Any(v =>
                    Regex.IsMatch(actual, "^" + Regex.Escape(v).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase));
            }

            var and = filters.Where(f => Same((string)f.Attribute("Kind"), "AND")).ToList();
            var or = filters.Except(and).ToList();
            return and.All(Match) && (or.Count == 0 || or.Any(Match));
        }

        private static bool Bool(XElement element, string attribute, bool byDefault = false)
        {
            var value = (string)element.Attribute(attribute);
            return string.IsNullOrEmpty(value) ? byDefault : value == "1" || Same(value, "true");
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string LineGuid(XElement request)
        {
            var lineGuid = (string)request.Attribute("line_guid");
            return string.IsNullOrEmpty(lineGuid) ? NewGuid() : lineGuid;
        }

        private static string NewGuid()
        {
            return Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        private static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        private class RkError : Exception
        {
            public RkError(string message)
                : this("Query Executing Error", message)
            {
            }

            public RkError(string status, string message)
                : base(message)
            {
                Status = status;
            }

            public string Status { get; }
        }
    }
}
