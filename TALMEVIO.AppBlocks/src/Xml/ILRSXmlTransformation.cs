using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using TALMEVIO.AppBlocks.ManifestResources;
using TALMEVIO.AppBlocks.Xml.Transform;

namespace TALMEVIO.AppBlocks.Xml
{
	/// <summary>
	/// Contract for running compiled XSLT stylesheets over XML input from embedded resources,
	/// streams, text readers, strings or XML readers. It declares only signatures, so caching,
	/// thread safety and null handling are left to each implementation.
	/// </summary>
	internal interface ILRSXmlTransformation
	{
		/// <summary>
		/// Returns the stylesheet for the given compiler as an XslCompiledTransform, which can then
		/// be applied to input more than once; whether it is compiled now or taken from an earlier
		/// PreCompile call depends on the implementation.
		/// </summary>
		XslCompiledTransform GetCompiledXslt( XsltCompiler xsltCompiler );

		/// <summary>
		/// Determines whether [is pre compiled] [the specified XSLT name].
		/// </summary>
		/// <param name="xsltName">Name of the XSLT.</param>
		/// <returns>
		///   <c>true</c> if [is pre compiled] [the specified XSLT name]; otherwise, <c>false</c>.
		/// </returns>
		bool IsPreCompiled( string xsltName );

		/// <summary>
		/// Precompiles the specified transforms.
		/// </summary>
		/// <param name="transforms">The transforms.</param>
		void PreCompile( IEnumerable<XsltCompiler> transforms );

		/// <summary>
		/// Transforms the specified resource reader.
		/// </summary>
		/// <param name="resourceReader">The resource reader.</param>
		/// <param name="xmlResourceName">Name of the XML resource.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		string Transform( IManifestResourceReader resourceReader, string xmlResourceName, XsltCompiler xsltCompiler );

		/// <summary>
		/// Transforms the specified XML string reader.
		/// </summary>
		/// <param name="xmlStringReader">The XML string reader.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		string Transform( Stream xmlStringReader, XsltCompiler xsltCompiler );

		/// <summary>
		/// Transforms the specified XML string reader.
		/// </summary>
		/// <param name="xmlStringReader">The XML string reader.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		string Transform( TextReader xmlStringReader, XsltCompiler xsltCompiler );

		/// <summary>
		/// Transforms the specified XML contents.
		/// </summary>
		/// <param name="xmlContents">The XML contents.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		string Transform( string xmlContents, XsltCompiler xsltCompiler );

		/// <summary>
		/// Transforms the specified XML reader.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		string Transform( XmlReader xmlReader, XsltCompiler xsltCompiler );

		/// <summary>
		/// Transforms the specified XML reader.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="xsltCompiler">The XSLT compiler.</param>
		/// <param name="outputStream">The output stream.</param>
		void Transform( XmlReader xmlReader, XsltCompiler xsltCompiler, Stream outputStream );
	}
}
