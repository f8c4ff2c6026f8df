/*
 * Maps a certificate-bearing file to XmlSerializer elements under the root element aef, with
 * descriptive fields and the certificate held as text in the pubkey element. Reading Certificate
 * parses that text through OpenSSL once and caches the result. IsValid checks the certificate's
 * signature against a root certificate embedded as a resource and records a message in Valid.
 * SetSource attaches the FileInfo the object came from, and FullFileName reads it, so SetSource
 * must be called before FullFileName is used. Dispose releases the cached certificate once.
 */
using System;
using OpenSSL.X509;
using System.Xml.Serialization;

using System.IO;
using OpenSSL.Core;
using System.Runtime.CompilerServices;


namespace Obtanix.Sat
{
	[XmlRoot("aef")]
	public class Aef : IDisposable
	{
		
		
		/// <summary>
		/// Dispose(bool) sets this flag so that later calls return early.
		/// </summary>
		private bool fIsDisposed;
		
        /// <summary>
        /// Stays null until Certificate is first read, then holds the parse of PublicKeyStr.
        /// </summary>
        private X509Certificate _Certificate;
		
        private string fFileType;
		
        private string fVersion;
		
        private long fSerialNumber;
		
        private string fComputerName;
		
        private string fPartNumber;
		
        private string fRevision;
		
        private string fServiceVersion;
		
        private string fCpuPartNumber;
		
        private string fCpuRevision;
		
        /// <summary>
        /// This is the only input to _InitializeCertificate. Changing it after Certificate has been
        /// read does not change the cached certificate.
        /// </summary>
        private string fPublicKeyStr;
		private FileInfo _Source;
		private string fFileName;
		private string fValid;

		[XmlElement("type")]
		public string FileType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fFileType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fFileType = value;
			}
		}
		
		[XmlElement("version")]
		public string Version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fVersion;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fVersion = value;
			}
		}
		
		[XmlElement("serialno")]
		public long SerialNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fSerialNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fSerialNumber = value;
			}
		}
		
		[XmlElement("computername")]
		public string ComputerName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fComputerName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fComputerName = value;
			}
		}
		
		[XmlElement("footprintpartno")]
		public string PartNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fPartNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fPartNumber = value;
			}
		}
		
		[XmlElement("footprintrevision")]
		public string Revision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fRevision;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fRevision = value;
			}
		}

		[XmlElement("amserviceversion")]
		public string ServiceVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fServiceVersion;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fServiceVersion = value;
			}
		}
		
		[XmlElement("cpupartnumber")]
		public string CpuPartNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fCpuPartNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fCpuPartNumber = value;
			}
		}
		
		[XmlElement("cpurevision")]
		public string CpuRevision
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fCpuRevision;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fCpuRevision = value;
			}
		}
		
		[XmlElement("pubkey")]
		public string PublicKeyStr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fPublicKeyStr;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fPublicKeyStr = value;
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private FileInfo _GetSource()
		{
            return _Source;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _SetSource(FileInfo value)
		{
            _Source = value;
		}

		
		
		/// <summary>
		/// It carries no Xml attribute, so XmlSerializer maps it to an element named FileName.
		/// SetSource assigns it only for some file names.
		/// </summary>
		public string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fFileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fFileName = value;
			}
		}

		
		[XmlIgnore()]
		public string FullFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Throws NullReferenceException until SetSource has supplied a FileInfo.
				return this._GetSource().FullName;
			}
		}

		[XmlIgnore()]
		public string Valid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                return fValid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                fValid = value;
			}
		}

			
		[CLSCompliant(false)]
		public X509Certificate Certificate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Parsing happens only on the first access, and later reads return the same cached
				// object.
				if (this._Certificate == null) {
					this._InitializeCertificate(this.PublicKeyStr);
				}
				return this._Certificate;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private OpenSSL.Crypto.CryptoKey _GetPublicKey()
		{
			return this._Certificate.PublicKey;
		}

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// deserializing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Aef()
		{
		}

	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValid()
		{
			bool isValid;
			// The root certificate is loaded again from the embedded resource melvavel_cacert on
			// every call and is not cached.
			OpenSSL.Core.BIO certbio = new OpenSSL.Core.BIO(Properties.Resources.melvavel_cacert);
			try {
                OpenSSL.Crypto.CryptoKey rootcertkey = (new OpenSSL.X509.X509Certificate(certbio)).PublicKey;
                // Reading Certificate here may trigger the first parse of PublicKeyStr. An
                // OpenSslException from that parse is therefore caught below, along with any from
                // loading the root certificate or verifying.
                isValid = this.Certificate.Verify(rootcertkey);
			}
			catch (OpenSSL.Core.OpenSslException ex) {
				// Wrapping with FileName tells the caller which file failed. Valid is left
				// unchanged on this path.
				throw (new InvalidAefException(this.FileName, ex));
			}
			// Valid gets one of two resource strings, each passed through Licensor.Xor, chosen by
			// the verification result. The returned bool carries the same outcome.
			if (!isValid) {
                this.Valid = Obtanix.Sat.Licensor.Xor(Obtanix.Sat.Resources.Error_File_Requires_New);
			}
			else {
				this.Valid = Obtanix.Sat.Licensor.Xor(Obtanix.Sat.Resources.Error_Unknown_Signature);
			}
			return isValid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _InitializeCertificate(string base64Cert)
		{
			OpenSSL.Core.BIO certbio = new OpenSSL.Core.BIO(base64Cert);
			this._Certificate = new OpenSSL.X509.X509Certificate(certbio);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSource(FileInfo source)
		{
			this._SetSource(source);
			// The check is ordinal and ignores case, so FileName is assigned only when the name
			// lacks the Extension_AEF ending. Otherwise FileName keeps its earlier value, such as
			// one read from XML.
			if (!source.Name.EndsWith(Obtanix.Sat.Resources.Extension_AEF, StringComparison.OrdinalIgnoreCase)) {
				this.FileName = source.Name;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// This guard makes repeated Dispose calls no-ops.
			if (this.fIsDisposed) {
				return;
			}
			// Certificate objects are released only when disposing is true. The false case only
			// sets the flag.
			if (disposing) {
				if (this.Certificate != null) {
					this.Certificate.Dispose();
					this._Certificate.Dispose();
				}
			}
			fIsDisposed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			this.Dispose(true);
			// Suppresses finalization for this object, following the standard dispose pattern.
			GC.SuppressFinalize(this);
		}
	}
}
