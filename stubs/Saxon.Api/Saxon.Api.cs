// Stand-in for Saxon's .NET API (Saxon.Api), which NuGet does not serve here: only the members
// that TFSChangeLog's XmlTransformUtil calls. The transform itself is handed to
// System.Xml.Xsl.XslCompiledTransform, so stylesheets are XSLT 1.0.
using System;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Saxon.Api
{
    public class Processor
    {
        public DocumentBuilder NewDocumentBuilder() { return new DocumentBuilder(); }

        public XsltCompiler NewXsltCompiler() { return new XsltCompiler(); }
    }

    public class DocumentBuilder
    {
        public XdmNode Build(Uri uri) { return new XdmNode(new XPathDocument(uri.AbsoluteUri)); }
    }

    public class XdmNode
    {
        internal XdmNode(XPathDocument document) { Document = document; }

        internal XPathDocument Document { get; }
    }

    public class XsltCompiler
    {
        public XsltExecutable Compile(Uri uri)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(uri.AbsoluteUri);
            return new XsltExecutable(transform);
        }
    }

    public class XsltExecutable
    {
        private readonly XslCompiledTransform transform;

        internal XsltExecutable(XslCompiledTransform transform) { this.transform = transform; }

        public XsltTransformer Load() { return new XsltTransformer(transform); }
    }

    public class XsltTransformer
    {
        private readonly XslCompiledTransform transform;

        internal XsltTransformer(XslCompiledTransform transform) { this.transform = transform; }

        public XdmNode InitialContextNode { get; set; }

        /// <summary>Writes the result to the serializer's writer and leaves it open: the caller closes it.</summary>
        public void Run(Serializer destination)
        {
            transform.Transform(InitialContextNode.Document, null, destination.Writer);
        }
    }

    public class Serializer
    {
        internal TextWriter Writer { get; private set; }

        public void SetOutputWriter(TextWriter writer) { Writer = writer; }
    }
}
