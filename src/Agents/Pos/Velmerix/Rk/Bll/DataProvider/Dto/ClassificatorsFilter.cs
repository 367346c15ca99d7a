namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto
{
    using System;

    using Module.Rk7XmlInterface.Client.Dto.Request;

    /// <summary>
    /// Параметры запроса справочника классификаторов (GetRefData ClassificatorGroups); ключ кэша провайдера.
    /// </summary>
    public sealed class ClassificatorsFilter : IEquatable<ClassificatorsFilter>
    {
        public ClassificatorsFilter(
            string refItemIdent,
            string refItemGuid,
            string propMask,
            bool ascii,
            bool isIgnoreEnums,
            bool isIgnoreDefaults,
            Rk7WithChildItemsEnum withChildItems,
            bool isOnlyActive,
            bool isWithMacroProp,
            bool isWithBlobData)
        {
            RefItemIdent = refItemIdent;
            RefItemGuid = refItemGuid;
            PropMask = propMask;
            IsMacroPropTags = ascii;
            IsIgnoreEnums = isIgnoreEnums;
            IsIgnoreDefaults = isIgnoreDefaults;
            WithChildItems = withChildItems;
            IsOnlyActive = isOnlyActive;
            IsWithMacroProp = isWithMacroProp;
            IsWithBlobData = isWithBlobData;
        }

        public string RefItemIdent { get; }

        public string RefItemGuid { get; }

        public string PropMask { get; }

        public bool IsMacroPropTags { get; }

        public bool IsIgnoreEnums { get; }

        public bool IsIgnoreDefaults { get; }

        public Rk7WithChildItemsEnum WithChildItems { get; }

        public bool IsOnlyActive { get; }

        public bool IsWithMacroProp { get; }

        public bool IsWithBlobData { get; }

        public bool Equals(ClassificatorsFilter other)
        {
            return other != null && ToString() == other.ToString();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ClassificatorsFilter);
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return $"[RefItemIdent: {RefItemIdent}, RefItemGuid: {RefItemGuid}, PropMask: {PropMask}, MacroPropTags: {IsMacroPropTags}, " +
                   $"IgnoreEnums: {IsIgnoreEnums}, IgnoreDefaults: {IsIgnoreDefaults}, WithChildItems: {WithChildItems}, " +
                   $"OnlyActive: {IsOnlyActive}, WithMacroProp: {IsWithMacroProp}, WithBlobData: {IsWithBlobData}]";
        }
    }
}
