using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Text;
using BrilaRix.Model.DocumentNs;

namespace BrilaRix.Model {

[Serializable]
public class Document : PersistentEntity, System.ComponentModel.INotifyPropertyChanged {

    #region Public Members

    [JsonIgnore]
    public bool DoPerformAutocalc { get => o;
        set { if (o == value) return;
            o = value; OnPropertyChanged("DoPerformAutocalc"); } }

    [JsonProperty("name")]
    public string Name { get => p;
        set {
            if (string.Equals(p, value, StringComparison.Ordinal)) return;
            p = value; OnPropertyChanged("Name"); } }

    [JsonProperty("created")]
    public DateTime? Created { get => q;
        set { if (Nullable.Equals(q, value)) return;
            q = value; OnPropertyChanged("Created"); } }

    [JsonProperty("updated")]
    public DateTime? Updated { get => r;
        set { if (Nullable.Equals(r, value)) return;
            r = value; OnPropertyChanged("Updated"); } }

    [JsonProperty("format")]
    public Format Format { get => t;
        set { if (ReferenceEquals(t, value)) return;
            t = value; OnPropertyChanged("Format"); } }

    [JsonProperty("labels")]
    public List<Label> Labels { get => u;
        set { if (ReferenceEquals(u, value)) return;
            u = value; OnPropertyChanged("Labels"); } }

    [JsonProperty("groups")]
    public List<Group> Groups { get => v;
        set { if (ReferenceEquals(v, value)) return;
            v = value; OnPropertyChanged("Groups"); } }

    [JsonProperty("series")]
    public List<Series> Series { get => w;
        set { if (ReferenceEquals(w, value)) return;
            w = value; OnPropertyChanged("Series"); } }

    [JsonProperty("alignment-line")]
    public List<AlignmentLine> AlignmentLines { get => y;
        set { if (ReferenceEquals(y, value)) return;
            y = value; OnPropertyChanged("AlignmentLines"); } }

    [JsonProperty("flag")][JsonConverter(typeof(StringEnumConverter))]
    public Flag? Flag { get => z;
        set { if (Nullable.Equals(z, value)) return;
            z = value; OnPropertyChanged("Flag"); } }

    [JsonProperty("ruler")]
    public bool Ruler { get => aa;
        set { if (Object.Equals(aa, value)) return;
            aa = value; OnPropertyChanged("Ruler"); } }

    [JsonProperty("style")]
    public Style Style { get => ab;
        set { if (ReferenceEquals(ab, value)) return;
            ab = value; OnPropertyChanged("Style"); } }

    [JsonProperty("uidCounter")]
    public int UidCounter { get => ac;
        set { if (Object.Equals(ac, value)) return;
            ac = value; OnPropertyChanged("UidCounter"); } }

    [JsonProperty("referencedContentItems",TypeNameHandling = TypeNameHandling.None)]
    public IDictionary<string, LabelNs.ContentItem> ReferencedContentItems { get => ad;
        set { if (ReferenceEquals(ad, value)) return;
            ad = value; OnPropertyChanged("ReferencedContentItems"); } }

    [JsonProperty("blobStore",TypeNameHandling = TypeNameHandling.None)]
    public IDictionary<string, string> BlobStore { get => ae;
        set { if (ReferenceEquals(ae, value)) return;
            ae = value; OnPropertyChanged("BlobStore"); } }

    ///<summary> 
    /// A binary representation of the image.
    ///</summary>
    [JsonIgnore]
    public IDictionary<string,byte[]> ImageStore { get => af;
        set { if (ReferenceEquals(af, value)) return;
            af = value; OnPropertyChanged("ImageStore"); } }

    [JsonProperty("dynamicHeight")]
    public bool DynamicHeight { get => ag;
        set { if (Object.Equals(ag, value)) return;
            ag = value; OnPropertyChanged("DynamicHeight"); } }
    
    [JsonProperty("wireMode")]
    public bool WireMode { get => ah;
        set { if (Object.Equals(ah, value)) return;
            ah = value; OnPropertyChanged("WireMode"); } }

    [JsonProperty("labelHeight")]
    public float LabelHeight { get => ai;
        set { if (ai == value) return;
            ai = value; OnPropertyChanged("LabelHeight"); } }

    [JsonProperty("twoSidedPrint")]
    public bool TwoSidedPrint { get => aj;
        set { if (Object.Equals(aj, value)) return;
            aj = value; OnPropertyChanged("TwoSidedPrint"); } }

    [JsonProperty("sameContentPrint")]
    public bool SameContentPrint { get => ak;
        set { if (Object.Equals(ak, value)) return;
            ak = value; OnPropertyChanged("SameContentPrint"); } }

    [JsonProperty("invertedPrint")]
    public bool InvertedPrint { get => al;
        set { if (Object.Equals(al, value)) return;
            al = value; OnPropertyChanged("InvertedPrint"); } }

    [JsonProperty("printOrderDisplay")]
    public bool PrintOrderDisplay { get => am;
        set { if (Object.Equals(am, value)) return;
            am = value; OnPropertyChanged("PrintOrderDisplay"); } }

    [JsonProperty("oneSidedPrint")]
    public bool OneSidedPrint { get => an;
        set { if (Object.Equals(an, value)) return;
            an = value; OnPropertyChanged("OneSidedPrint"); } }

    [JsonProperty("currentDecoration")]
    public Decoration CurrentDecoration { get => ao;
        set { if (ReferenceEquals(ao, value)) return;
            ao = value; OnPropertyChanged("CurrentDecoration"); } }

    [JsonProperty("fontFamilyChenged")]
    public bool FontFamilyChenged { get => ap;
        set { if (Object.Equals(ap, value)) return;
            ap = value; OnPropertyChanged("FontFamilyChenged"); } }

    [JsonProperty("zoom")]
    public double Zoom { get => aq;
        set { if (aq == value) return;
            aq = value; OnPropertyChanged("Zoom"); } }

    [JsonIgnore]
    public bool Locked { get => ar;
        set { if (Object.Equals(ar, value)) return;
            ar = value; OnPropertyChanged("Locked"); } }

    [JsonIgnore]
    public string PrinterInfo { get => at;
        set { if (string.Equals(at, value, StringComparison.Ordinal)) return;
            at = value; OnPropertyChanged("PrinterInfo"); } }

    [JsonIgnore]
    public Margins Offsets;

    [JsonIgnore]
    public bool IsInlineObjectsFixedPosition { get => au;
        set { if (Object.Equals(au, value)) return;
            au = value; OnPropertyChanged("IsInlineObjectsFixedPosition"); } }

    [JsonProperty("placeholders")]
    public System.Collections.ObjectModel.ObservableCollection<PlaceholderData> Placeholders { get => av;
        set { if (ReferenceEquals(av, value)) return;
            av = value; OnPropertyChanged("Placeholders"); } }

    [JsonProperty("useInlinePlaceholders")]
    public bool UseInlinePlaceholders { get => aw;
        set { if (Object.Equals(aw, value)) return;
            aw = value; OnPropertyChanged("UseInlinePlaceholders"); } }

    [JsonProperty("useStaticImages")]
    public bool UseStaticImages { get => ax;
        set { if (Object.Equals(ax, value)) return;
            ax = value; OnPropertyChanged("UseStaticImages"); } }

    [JsonProperty("selectedLanguageResourceName")]
    public string SelectedLanguageResourceName { get => ay;
        set { if (string.Equals(ay, value, StringComparison.Ordinal)) return;
            ay = value; OnPropertyChanged("SelectedLanguageResourceName"); } }

    [JsonIgnore]
    public DocumentLocalization DocumentLocalization { get => az;
        set { if (ReferenceEquals(az, value)) return;
            az = value; OnPropertyChanged("DocumentLocalization"); } }

    [JsonIgnore]
    public PersistentEntity TableInfo { get => ba;
        set { if (ReferenceEquals(ba, value)) return;
            ba = value; OnPropertyChanged("TableInfo"); } }

    /// <summary>
    /// Whether the document was saved in a project file before; a new one is still false.
    /// </summary>
    [JsonProperty("saved")]
    public bool Saved { get => bb;
        set { if (Object.Equals(bb, value)) return;
            bb = value; OnPropertyChanged("Saved"); } }

    #endregion

    #region Fields
    bool o;
    string p;
    DateTime? q;
    DateTime? r;
    Format t;
    List<Label> u;
    List<Group> v;
    List<Series> w;
    List<AlignmentLine> y;
    Flag? z;
    bool aa = false;
    Style ab;
    int ac = 0;
    IDictionary<string, LabelNs.ContentItem> ad;
    IDictionary<string, string> ae;
    IDictionary<string,byte[]> af;
    bool ag = false;
    bool ah;
    float ai;
    bool aj;
    bool ak;
    bool al;
    bool am;
    bool an;
    Decoration ao;
    bool ap = false;
    double aq;
    bool ar;
    string at;
    bool au;
    System.Collections.ObjectModel.ObservableCollection<PlaceholderData> av;
    bool aw;
    bool ax;
    string ay;
    DocumentLocalization az;
    PersistentEntity ba;
    bool bb;
#endregion

#region GetSeriesByUid
[NonSerialized]
[JsonIgnore]
private DictionaryLoader<string, DocumentNs.Series> _seriesMap;
public virtual DocumentNs.Series GetSeriesByUid (string uid) {
    if (_seriesMap == null) {
        _seriesMap = new DictionaryLoader<string, DocumentNs.Series>(
            () => Series, s => s.Uid
        );
    }
    return _seriesMap.GetByUid(uid);
}
#endregion
#region Placeholders
/// <summary>
/// Adds a placeholder bound to the first label (the list is created when missing).
/// </summary>
public virtual void AddInlinePlaceholder(PlaceholderData placeholder) {
    if (Placeholders == null)
        Placeholders = new System.Collections.ObjectModel.ObservableCollection<PlaceholderData>();
    Placeholders.Add(placeholder);
}

public virtual void DeletePlaceholder(PlaceholderData placeholder) {
    Placeholders?.Remove(placeholder);
}

public virtual void EditPlaceholder(PlaceholderData placeholder, string title, string descriptor) {
    placeholder.Title = title;
    placeholder.Descriptor = descriptor;
}
#endregion
#region PropertyChanged handling

[field: NonSerialized]
public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
public virtual void OnPropertyChanged(string propertyName) {
var handler = PropertyChanged;
if (handler != null)
    handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
#endregion

#region ToString
[System.CodeDom.Compiler.GeneratedCode("Fody.ToString", "1.7.2.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute]
public override string ToString()
{
    System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.InvariantCulture;
    string formatString = "{{T: \"Document\", DoPerformAutocalc: {0}, Name: \"{1}\", Created: {2}, Updated: {3}, Format: {4}, Labels: {5}, Groups: {6}, Series: {7}, AlignmentLines: {8}, Flag: {9}, Ruler: {10}, Style: {11}, UidCounter: {12}, ReferencedContentItems: {13}, BlobStore: {14}, ImageStore: {15}, DynamicHeight: {16}, WireMode: {17}, LabelHeight: {18}, TwoSidedPrint: {19}, SameContentPrint: {20}, InvertedPrint: {21}, PrintOrderDisplay: {22}, OneSidedPrint: {23}, CurrentDecoration: {24}, FontFamilyChenged: {25}, Zoom: {26}, Locked: {27}, PrinterInfo: \"{28}\", IsInlineObjectsFixedPosition: {29}, Id: {30}, RuntimeId: \"{31}\", Error: \"{32}\"}}";
    object[] values = new object[33];
    values[0] = this.DoPerformAutocalc;
    values[1] = this.Name ?? "null";
    values[2] = this.Created;
    values[3] = this.Updated;
    values[4] = (object) this.Format ?? "null";
    values[5] = FormatSequence(this.Labels, "{0}");
    values[6] = FormatSequence(this.Groups, "{0}");
    values[7] = FormatSequence(this.Series, "{0}");
    values[8] = FormatSequence(this.AlignmentLines, "{0}");
    values[9] = this.Flag;
    values[10] = this.Ruler;
    values[11] = (object) this.Style ?? "null";
    values[12] = this.UidCounter;
    values[13] = FormatSequence(this.ReferencedContentItems, "\"{0}\"");
    values[14] = FormatSequence(this.BlobStore, "\"{0}\"");
    values[15] = FormatSequence(this.ImageStore, "\"{0}\"");
    values[16] = this.DynamicHeight;
    values[17] = this.WireMode;
    values[18] = this.LabelHeight;
    values[19] = this.TwoSidedPrint;
    values[20] = this.SameContentPrint;
    values[21] = this.InvertedPrint;
    values[22] = this.PrintOrderDisplay;
    values[23] = this.OneSidedPrint;
    values[24] = (object) this.CurrentDecoration ?? "null";
    values[25] = this.FontFamilyChenged;
    values[26] = this.Zoom;
    values[27] = this.Locked;
    values[28] = this.PrinterInfo ?? "null";
    values[29] = this.IsInlineObjectsFixedPosition;
    values[30] = this.Id;
    values[31] = this.RuntimeId ?? "null";
    values[32] = this.Error ?? "null";
    return string.Format((IFormatProvider) cultureInfo, formatString, values);
}

private static string FormatSequence(System.Collections.IEnumerable items, string itemFormat)
{
    if (items == null)
        return "null";
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append("[");
    bool first = true;
    foreach (object item in items)
    {
        if (!first)
            stringBuilder.Append(", ");
        first = false;
        stringBuilder.Append(item != null
            ? string.Format(System.Globalization.CultureInfo.InvariantCulture, itemFormat, item)
            : "null");
    }
    stringBuilder.Append("]");
    return stringBuilder.ToString();
}
#endregion
}
}
