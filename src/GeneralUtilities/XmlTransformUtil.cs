/*
 * Turns a change-log XML file into HTML with a Saxon XSLT stylesheet, writing the result to the
 * configured HTML file name. Both inputs are loaded by file name only, resolved against base
 * directories. The XML is resolved against the output file's folder when an output directory is
 * set, otherwise the executable's folder; the stylesheet always uses the executable's folder.
 * GenerateURI turns a folder path or file URL into a base Uri ending in a slash, printing an error
 * and returning null when it cannot.
 */
using System;
using System.IO;
using Saxon.Api;
using TFSChangeLog.DataAccess;
using System.Windows;
using System.Reflection;

namespace TFSChangeLog.GeneralUtilities
{
    public static class XmlTransformUtil
    {
        public static void SaxonTransform(string sXmlPath, string sXslPath)
        {
            Processor processor = new Processor();
            // CodeBase gives the assembly location as a file URL rather than a plain path.
            string currentDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            Uri XMLbaseUri;
            if (TFSChangeLogStaticConfigs.tfsChangeLogOuputDirectory != null)
            {
                XMLbaseUri = GenerateURI(System.IO.Path.GetDirectoryName(TFSChangeLogStaticConfigs.TFSChangeLogXMLFileName));
            }
            else
            {
                XMLbaseUri = GenerateURI(currentDir);
            }
            // Only the file name of sXmlPath is used; its directory is replaced by the base URI.
            XdmNode input = processor.NewDocumentBuilder().Build(new Uri(XMLbaseUri, System.IO.Path.GetFileName(sXmlPath)));
            Uri XSLTbaseUri = GenerateURI(currentDir);
            XsltTransformer transformer = processor.NewXsltCompiler().Compile(new Uri(XSLTbaseUri, System.IO.Path.GetFileName(sXslPath))).Load();
            transformer.InitialContextNode = input;

            Serializer resultAsHtml = new Serializer();
            // The HTML file is created or overwritten.
            using (StreamWriter htmlWriter = new StreamWriter(TFSChangeLogStaticConfigs.TFSChangeLogHTMLFileName))
            {
                resultAsHtml.SetOutputWriter(htmlWriter);

                transformer.Run(resultAsHtml);
            }

        }

        public static Uri GenerateURI(string samplesPath)
        {
            Uri baseUri;
            if (samplesPath != null)
            {
                if (samplesPath.StartsWith("file:///"))
                {
                    samplesPath = samplesPath.Substring(8);
                }

                else if (samplesPath.StartsWith("file:/"))
                {
                    // Keeps the slash that roots the path.
                    samplesPath = samplesPath.Substring(5);
                }

            }
            else
            {
                // no directory specified: assume the SAXON_HOME environment variable is set
                String saxon = System.Environment.GetEnvironmentVariable("SAXON_HOME");
                if (saxon == null)
                {
                    Console.WriteLine("ERROR                  : No input directory supplied, and SAXON_HOME is not set");
                    return null;
                }
                if (!saxon.EndsWith("/") && !saxon.EndsWith("\\"))
                {
                    saxon += "/";
                }
                samplesPath = saxon + "samples/";
            }


            // The slash matters when a file name is resolved against the base: "C:/out" plus
            // "a.xml" gives "C:/a.xml", while "C:/out/" gives "C:/out/a.xml".
            if (!samplesPath.EndsWith("/") && !samplesPath.EndsWith("\\"))
            {
                samplesPath += "/";
            }

            try
            {
                // A relative path is not a valid absolute URI, so it throws and is reported below.
                baseUri = new Uri(samplesPath);
            }
            catch
            {
                Console.WriteLine("ERROR                  : Invalid URI for samples directory \"{0}\"", samplesPath);
                return null;
            }

            return baseUri;
        }
    }
}
