/*
 * Builds ready-made requests for the RK7 XML interface, one factory method per command. Every
 * factory sets Path to the same endpoint and leaves the path, query and matrix parameters unset,
 * so the HTTP URL is always the fixed endpoint. Each request wraps one command object in an
 * Rk7Query packet. The client serializes that packet as the body and uses the command's type to
 * choose the transport, so the requests from PayOrder and SaveOrder travel over TCP and their Path
 * goes unused. Methods differ only in which command they build and which arguments they check
 * before building it.
 */
using System;
using System.Collections.Generic;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;

namespace Module.Rk7XmlInterface.Client
{
    /// <summary>
    /// The four URL parts are joined as plain strings, so each must already carry its own
    /// separators such as '?' or ';'.
    /// </summary>
    public class Rk7XmlInterfaceRequest
    {
        /// <summary>
        /// www.example.com/Get/SomeValue?param=1
        /// ^^^^^^^^^^^^^^^^^
        /// Part of the URI after the port number and before the '?' character
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// www.example.com/Get/SomeValue?param=1
        ///                 ^^^^^^^^^^^^^
        /// </summary>
        public string PathParams { get; set; }

        /// <summary>
        /// www.example.com/Get/SomeValue?param=1
        ///                              ^^^^^^^^
        /// </summary>
        public string QueryParams { get; set; }

        /// <summary>
        /// www.example.com/Get/SomeValue;param1=foo;param2=bar?param=1#blah
        ///                              ^^^^^^^^^^^^^^^^^^^^^^
        /// </summary>
        public string MatrixParams { get; set; }

        /// <summary>
        /// Serialized as the whole XML body; the runtime type of its Rk7Cmd decides whether the
        /// client sends it over HTTP or TCP.
        /// </summary>
        public Rk7Query RequestQueryPacket { get; set; }
    }

    /// <summary>
    /// No method here sends anything; pass the returned request to Rk7XmlInterfaceClient.CallAsync.
    /// </summary>
    public static class Rk7XmlInterfaceRequestFactory
    {
        public static Rk7XmlInterfaceRequest GetSystemInfo()
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdBase
                    {
                        Command = Rk7CmdEnum.GetSystemInfo,
                    }
                }
            };
        }

        public static Rk7XmlInterfaceRequest GetSystemInfo2()
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdBase
                    {
                        Command = Rk7CmdEnum.GetSystemInfo2,
                    }
                }
            };
        }

        public static Rk7XmlInterfaceRequest GetRefList()
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdBase
                    {
                        Command = Rk7CmdEnum.GetRefList,
                    }
                }
            };
        }

        /// <summary>
        /// A null waiter or table is passed through as null; the three inclusion flags are ints
        /// defaulting to 1, unlike the bool isOnlyOpened.
        /// </summary>
        public static Rk7XmlInterfaceRequest GetOrderList(
            Rk7RefItemBase waiter = null,
            Rk7RefItemBase table = null,
            bool isOnlyOpened = true,
            int isNeedIdents = 1,
            int isNeedCodes = 1,
            int isNeedNames = 1)
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdGetOrderList
                    {
                        Command = Rk7CmdEnum.GetOrderList,
                        Waiter = waiter,
                        Table = table,
                        IsOnlyOpened = isOnlyOpened,
                        IsNeedIdents = isNeedIdents,
                        IsNeedCodes = isNeedCodes,
                        IsNeedNames = isNeedNames
                    }
                }
            };
        }

        /// <summary>
        /// Only order, station and cashier are required; all other settings are copied into the
        /// command as given, and the null lists stay null.
        /// </summary>
        public static Rk7XmlInterfaceRequest PayOrder(
            Rk7OrderCmdItem order,
            Rk7RefItemBase station,
            Rk7RefItemBase cashier,
            Rk7RefItemBase receiptMaket = null,
            Rk7RefItemBase invoiceMaket = null,
            List<Rk7PoPayCmdItem> payments = null,
            List<Rk7PoPrintCheckCmdItem> printChecks = null,
            string lockGuid = null,
            bool isCalcBySeats = false,
            bool isSendToVdu = true,
            int seat = 0)
        {
            // These three checks throw NullReferenceException, not ArgumentNullException, so
            // callers catching ArgumentException will not see them.
            if (order == null)
            {
                throw new NullReferenceException($"{nameof(order)} param is empty");
            }

            if (station == null)
            {
                throw new NullReferenceException($"{nameof(station)} param is empty"); ;
            }

            if (cashier == null)
            {
                throw new NullReferenceException($"{nameof(cashier)} param is empty");
            }

            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdPayOrder
                    {
                        Command = Rk7CmdEnum.PayOrder,
                        Order = order,
                        Station = station,
                        Cashier = cashier,
                        ReceiptMaket = receiptMaket,
                        InvoiceMaket = invoiceMaket,
                        Payments = payments,
                        PrintChecks = printChecks,
                        LockGuid = lockGuid,
                        IsCalcBySeats = isCalcBySeats,
                        IsSendToVdu = isSendToVdu,
                        Seat = seat
                    }
                }
            };
        }

        /// <summary>
        /// The caller's command object is placed in the packet as it is; Command is not set here,
        /// so whatever saveOrderData carries is sent.
        /// </summary>
        public static Rk7XmlInterfaceRequest SaveOrder(Rk7CmdSaveOrder saveOrderData)
        {
            if (saveOrderData == null)
            {
                throw new ArgumentNullException(nameof(saveOrderData));
            }
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = saveOrderData
                }
            };
        }

        /// <summary>
        /// Identifies the order through the supplied item; the other overload builds that item from
        /// its separate fields.
        /// </summary>
        public static Rk7XmlInterfaceRequest GetOrder(Rk7OrderCmdItem order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdGetOrder
                    {
                        Command = Rk7CmdEnum.GetOrder,
                        Order = order
                    }
                }
            };
        }

        public static Rk7XmlInterfaceRequest GetOrder(string guid, int visit, int orderIdent)
        {
            // The numeric identifiers are checked only when guid is blank: an empty guid with
            // visit 5 and orderIdent 0 throws ArgumentException, while a non-blank guid passes
            // with visit 0.
            if (string.IsNullOrWhiteSpace(guid))
            {
                if (visit <= 0 || orderIdent <= 0)
                {
                    throw new ArgumentException("Invalid argument values");
                }
            }

            return GetOrder(
                new Rk7OrderCmdItem
                {
                    Guid = guid,
                    Visit = visit,
                    OrderIdent = orderIdent
                });
        }

        /// <summary>
        /// Each option is copied straight into the command; only propFilters is changed, since null
        /// becomes an empty list, so the command never holds a null filter list.
        /// </summary>
        public static Rk7XmlInterfaceRequest GetRefData(
            Rk7ReferenceEnum refName,
            string refItemIdent = null,
            string refItemGuid = null,
            string propMask = null,
            bool isWithMacroProp = false,
            bool isWithBlobData = false,
            bool isMacroPropTags = false,
            Rk7WithChildItemsEnum withChildItems = Rk7WithChildItemsEnum.None,
            bool isIgnoreEnums = false,
            bool isIgnoreDefaults = false,
            bool isOnlyActive = false,
            List<Rk7PropFilter> propFilters = null)
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdGetRefData
                    {
                        Command = Rk7CmdEnum.GetRefData,
                        RefName = refName,
                        RefItemIdent = refItemIdent,
                        RefItemGuid = refItemGuid,
                        PropMask = propMask,
                        IsWithMacroProp = isWithMacroProp,
                        IsWithBlobData = isWithBlobData,
                        IsMacroPropTags = isMacroPropTags,
                        WithChildItems = withChildItems,
                        IsIgnoreEnums = isIgnoreEnums,
                        IsIgnoreDefaults = isIgnoreDefaults,
                        IsOnlyActive = isOnlyActive,
                        PropFilters = propFilters == null ? new List<Rk7PropFilter>() : propFilters
                    }
                }
            };
        }

        /// <summary>
        /// twoTableMode true maps to Rk7WithChildItemsEnum.All, false to None; every other flag
        /// keeps the full overload's defaults.
        /// </summary>
        public static Rk7XmlInterfaceRequest GetRefData(
            Rk7ReferenceEnum refName,
            string refItemIdent,
            string refItemGuid,
            string propMask,
            List<Rk7PropFilter> filters = null,
            bool twoTableMode = false)
        {
            // twoTableMode: элементы справочника вместе с дочерними элементами (две таблицы)
            return GetRefData(
                refName,
                refItemIdent,
                refItemGuid,
                propMask,
                withChildItems: twoTableMode ? Rk7WithChildItemsEnum.All : Rk7WithChildItemsEnum.None,
                propFilters: filters);
        }

        /// <summary>
        /// Neither list is checked; both are passed to the command as given, including null.
        /// </summary>
        public static Rk7XmlInterfaceRequest SetRefData<TReferenceItem>(
            Rk7ReferenceEnum refName,
            List<TReferenceItem> items,
            List<TReferenceItem> itemsToDelete) where TReferenceItem : Rk7ReferenceItemBase
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdSetRefData<TReferenceItem>
                    {
                        Command = Rk7CmdEnum.SetRefData,
                        RefName = refName,
                        Items = items,
                        ItemsToDelete = itemsToDelete
                    }
                }
            };
        }

        /// <summary>
        /// Unlike PayOrder and GetOrder, no argument is checked here; a null order or payments list
        /// goes into the command as it is.
        /// </summary>
        public static Rk7XmlInterfaceRequest CalcOrder2(
            Rk7OrderCmdItem order,
            List<Rk7PayCmdItem> payments,
            bool isCalcBySeats = false,
            int seatNumber = 0)
        {
            return new Rk7XmlInterfaceRequest
            {
                Path = "/rk7api/v0/xmlinterface.xml",
                RequestQueryPacket = new Rk7Query
                {
                    Rk7Cmd = new Rk7CmdCalcOrder2
                    {
                        Command = Rk7CmdEnum.CalcOrder2,
                        Order = order,
                        Payments = payments,
                        IsCalcBySeats = isCalcBySeats,
                        SeatNumber = seatNumber
                    }
                }
            };
        }
    }
}
