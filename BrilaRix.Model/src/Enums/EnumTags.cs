using System.ComponentModel;

namespace BrilaRix.Model.Enums
{
    /// <summary>
    /// Okraje, ke kterym je mozne uchytit linku, defaultne se vyhledavaji v predanem
    /// polymorfnim kontextu (Paper). U HCenter a VCenter se ctou deklarace definovane primo v teto
    /// tride
    /// </summary>
    public enum BorderSide
    {
        /// <summary>
        /// Descriptions are the Czech labels shown in the UI, not identifiers.
        /// </summary>
        [Description("Nema")]
        None
        ,
        [Description("Leva")]
        Left
        ,
        [Description("Horni")]
        Top
        ,
        [Description("Prava")]
        Right
        ,

        [Description("Dolni")]
        Bottom
        ,
        [Description("Horizontalni uprostred")]
        HCenter
        ,
        [Description("Vertikalni uprostred")]
        VCenter
    }


    /// <summary>
    /// SINGLE - vybrat jeden prvek, novy se vybere zrusenim predesleho
    /// MULTIPLE - libovolny pocet s Ctrl
    /// MULTIPLEHV - libovolny pocet horizontalne nebo vertikalne bez Ctrl
    /// MULTIPLEH - viz. MULTIPLEHV
    /// MULTIPLEV - viz. MULTIPLEHV
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// Stored numbers depend on this order.
        /// </summary>
        SINGLE,
        MULTIPLE,
        MULTIPLEHV,
        MULTIPLEH,
        MULTIPLEV
    }
}
