/*
 * An XElement subclass that keeps its own names in XArtsNamespace.xmlns, or lrsns when a
 * constructor's or lookup's extension flag is true. Its lookup methods drop the namespace of any
 * name they are given and keep only its local name. They then search in xmlns, or in lrsns for the
 * extension overloads, and cast the results to XArtsElement. Clone rebuilds the tree recursively,
 * drops comments and namespace declarations, and gives each copied XArtsElement the namespace of
 * its source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public class XArtsElement : XElement
    {
        public XArtsElement(XArtsElement other) : base(other) { }
        /// <summary>
        /// Uses the whole string form of name, which equals its local name only when name has no
        /// namespace.
        /// </summary>
        public XArtsElement(XName name) : base(XArtsNamespace.xmlns + name.ToString()) { }
        public XArtsElement(XStreamingElement other) : base(other) { }
        public XArtsElement(XName name, params object[] content) : base(XArtsNamespace.xmlns + name.LocalName, content) { }
        /// <summary>
        /// Places name's local name in the supplied namespace instead of xmlns.
        /// </summary>
        public XArtsElement(bool withNamespace, XNamespace xmlns, XName name, object content) : base(xmlns + name.LocalName, content) { }
        public XArtsElement(bool extension, XName name, params object[] content) : base(extension ? XArtsNamespace.lrsns + name.LocalName : XArtsNamespace.xmlns + name.LocalName, content) { }

        /// <summary>
        /// Returns null when there is no matching child. A found child must be an XArtsElement for
        /// the cast to succeed.
        /// </summary>
        public new XArtsElement Element(XName name) { return (XArtsElement)base.Element(XArtsNamespace.xmlns + name.LocalName); }
        public XArtsElement Element(bool extension, XName name) { return (XArtsElement)base.Element(extension ? XArtsNamespace.lrsns + name.LocalName : XArtsNamespace.xmlns + name.LocalName); }
        /// <summary>
        /// Cast runs lazily, so a child that is not an XArtsElement only fails when the sequence is
        /// enumerated.
        /// </summary>
        public new IEnumerable<XArtsElement> Elements(XName name) { return base.Elements(XArtsNamespace.xmlns + name.LocalName).Cast<XArtsElement>(); }
        public IEnumerable<XArtsElement> Elements(XNamespace xmlns, XName name) { return base.Elements(xmlns + name.LocalName).Cast<XArtsElement>(); }
        public IEnumerable<XArtsElement> Elements(bool extension, XName name) { return base.Elements(extension ? XArtsNamespace.lrsns + name.LocalName : XArtsNamespace.xmlns + name.LocalName).Cast<XArtsElement>(); }
        /// <summary>
        /// Returns every child element, whatever its namespace, cast as XArtsElement.
        /// </summary>
        public new IEnumerable<XArtsElement> Elements() { return base.Elements().Cast<XArtsElement>(); }
        public new void Add(object content) { base.Add(content); }
        public new void Add(params object[] content) { base.Add(content); }
        /// <summary>
        /// The name is moved into xmlns. Under XElement rules, a null value removes that child
        /// instead of setting it.
        /// </summary>
        public new void SetElementValue(XName name, object value) { base.SetElementValue(XArtsNamespace.xmlns + name.LocalName, value); }

        /// <summary>
        /// Example: a child comment is mapped to null, which XElement ignores as content, so the
        /// copy has no comments. A nested XArtsElement is cloned recursively.
        /// </summary>
        public XArtsElement Clone()
        {
            // Nodes that are not XArtsElements are passed as-is. XElement copies a node that
            // already has a parent, so the source tree stays intact.
            return new XArtsElement(true, this.Name.Namespace, this.Name, new object[]
            {
                from a in this.Attributes()
                where !a.IsNamespaceDeclaration
                select a, 
            
                from n in this.Nodes()
                select n is XComment ? null : ((n as XArtsElement) == null ? n : (n as XArtsElement).Clone())
            });
        }
    }
}
