/*
 * Works out the cash system type of a POS from the vendor and product strings it reports, and
 * flags whether the product is tockl. The constructor resolves both once, so the properties never
 * change afterwards. A static table of vendor and product fragments is scanned in order, and the
 * first row that fits decides the type.
 */
using System;
using System.Collections.Generic;
using Pos.Api.v2.Contracts.Enum;

namespace Pos.Api.v2.Contracts
{
    public sealed class VendorInfo
    {
        /// <summary>
        /// Карта перехода от строки с Vendor и информацией интегратора о продукте к типу кассы.
        /// </summary>
        private static readonly IList<(string vendor, string product, CashSystemType posSystem)> mapsCashSystemType =
            new List<(string vendor, string product, CashSystemType posSystem)>
            {
                ("IIKO", "iikoFront", CashSystemType.IikoFront),
                ("Crystals", "SetLoyalty", CashSystemType.Set5),
                ("East Concept", "Intellect Style", CashSystemType.IntellectStyle),
                ("UK ATOL", "Frontol5", CashSystemType.Frontol5),
                ("UCS", null, CashSystemType.RKeeper7), // В UCS только rKeeper
            };

        /// <summary>
        /// Неопределенный вендор.
        /// </summary>
        public static readonly VendorInfo Unknown = new VendorInfo("Unknown", "Unknown");

        public VendorInfo(string vendor, string product)
        {
            Vendor = vendor;
            Product = product;
            PosSystem = GetPosSystem(vendor, product);
            // The product is trimmed and compared ignoring case, so " Tockl " counts while
            // "tockl-pos" does not.
            IsTockl = !string.IsNullOrWhiteSpace(Product) && product.Trim().Equals("tockl", StringComparison.InvariantCultureIgnoreCase);
        }

        public string Vendor { get; }
        public string Product { get; }
        public bool IsTockl { get; }
        public CashSystemType PosSystem { get; }

        private static CashSystemType GetPosSystem(string vendor, string product)
        {
            // A blank vendor or product gives Unknown, even for the UCS row whose product fragment
            // is null.
            if (string.IsNullOrWhiteSpace(vendor) || string.IsNullOrWhiteSpace(product))
            {
                return CashSystemType.Unknown;
            }

            foreach (var map in mapsCashSystemType)
            {
                // Matching is by substring, ignoring case: vendor "Crystals Ltd" with product
                // "SetLoyalty 10" contains both fragments and gives Set5.
                if (vendor.IndexOf(map.vendor, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    // A null product fragment matches any non-blank product, so any vendor
                    // containing UCS maps to RKeeper7.
                    if (map.product == null
                        || product.IndexOf(map.product, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        return map.posSystem;
                    }
                }
            }

            // No row fits, e.g. the static Unknown instance, whose "Unknown" vendor contains none
            // of the fragments.
            return CashSystemType.Unknown;
        }
    }
}
