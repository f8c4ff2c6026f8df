using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Obtanix.Sat.Tests
{
    /// <summary>
    /// Builds SA files through SecuredApp, the way App joins it for the command-line switches.
    /// </summary>
    public class SecuredAppTests : IDisposable
    {
        private static readonly AsymmetricKeyParameter RootKey = ReadRootKey();
        private static readonly AsymmetricCipherKeyPair Device1 = NewKeyPair();
        private static readonly AsymmetricCipherKeyPair Device2 = NewKeyPair();

        private readonly DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        public void Dispose()
        {
            dir.Delete(true);
        }

        [Fact]
        public void BuildsSaThatEachDeviceOpensWithItsPrivateKey()
        {
            SecuredApp securedApp = new SecuredApp();
            AddBothDevices(securedApp);
            byte[] app = SelectAppAndOutFile(securedApp, "app", 1000);

            securedApp.CreateSA();

            Assert.Equal(app, Open(securedApp.AppOutFile, 1, Device2.Private));
        }

        [Fact]
        public void BuildsAgainFromAnSaImportedAsControlGroup()
        {
            SecuredApp first = new SecuredApp();
            AddBothDevices(first);
            SelectAppAndOutFile(first, "old", 10);
            first.CreateSA();

            SecuredApp second = new SecuredApp();
            foreach (Aef aef in second.ImportCG(first.AppOutFile).AefList)
                second.AddAef(aef);
            byte[] app = SelectAppAndOutFile(second, "new", 70);
            second.CreateSA();

            Assert.Equal(app, Open(second.AppOutFile, 0, Device1.Private));
        }

        [Fact]
        public void RefusesWhatTheCommandLineReportsAsErrors()
        {
            SecuredApp securedApp = new SecuredApp();

            InvalidAefException otherSigner = Assert.Throws<InvalidAefException>(
                () => securedApp.AddAef(WriteAef("other.aef", Certificate(Device2.Public, Device1.Private))));
            Assert.Equal("other.aef", otherSigner.Message);
            Assert.Throws<InvalidAefException>(() => securedApp.AddAef(WriteAef("garbled.aef", "not a certificate")));
            Assert.Throws<FileNotFoundException>(() => securedApp.AddAef(new FileInfo(Path.Combine(dir.FullName, "missing.aef"))));
            File.WriteAllText(Path.Combine(dir.FullName, "bad.aef"), "<aef><serialno>1</aef>");
            Assert.Throws<InvalidOperationException>(() => securedApp.AddAef(new FileInfo(Path.Combine(dir.FullName, "bad.aef"))));

            SelectAppAndOutFile(securedApp, "app", 10);
            Assert.Empty(securedApp.AefList);
            Assert.Throws<ImproperStateException>(() => securedApp.CreateSA());
            Assert.False(securedApp.AppOutFile.Exists);
        }

        private FileInfo WriteAef(string name, string pubkey)
        {
            FileInfo file = new FileInfo(Path.Combine(dir.FullName, name));
            using (FileStream stream = file.Create())
            {
                new XmlSerializer(typeof(Aef)).Serialize(stream, new Aef { SerialNumber = 5144, FileName = name, PublicKeyStr = pubkey });
            }
            return file;
        }

        private void AddBothDevices(SecuredApp securedApp)
        {
            securedApp.AddAef(WriteAef("dev1.aef", Certificate(Device1.Public, RootKey)));
            securedApp.AddAef(WriteAef("dev2.aef", Certificate(Device2.Public, RootKey)));
        }

        /// <summary>
        /// Writes an application of the given length as name.bin, selects it and sets name.sa as
        /// the output file.
        /// </summary>
        private byte[] SelectAppAndOutFile(SecuredApp securedApp, string name, int length)
        {
            byte[] app = Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();
            securedApp.SelectedApp = Path.Combine(dir.FullName, name + ".bin");
            File.WriteAllBytes(securedApp.SelectedApp, app);
            securedApp.AppOutFile = new FileInfo(Path.Combine(dir.FullName, name + ".sa"));
            return app;
        }

        /// <summary>
        /// Opens an SA file as a device would: its sealed key with its private key, then the
        /// application with AES-256-CBC and the IV.
        /// </summary>
        private static byte[] Open(FileInfo sa, int device, AsymmetricKeyParameter privateKey)
        {
            XElement root = XDocument.Load(sa.FullName).Root;
            byte[] sealedKey = Convert.FromBase64String(root.Elements("key").ElementAt(device).Value);
            IAsymmetricBlockCipher rsa = new Pkcs1Encoding(new RsaEngine());
            rsa.Init(false, privateKey);
            byte[] sessionKey = rsa.ProcessBlock(sealedKey, 0, sealedKey.Length);
            Assert.Equal(32, sessionKey.Length);

            IBufferedCipher aes = CipherUtilities.GetCipher("AES/CBC/PKCS7PADDING");
            aes.Init(false, new ParametersWithIV(new KeyParameter(sessionKey), Convert.FromBase64String(root.Element("iv").Value)));
            return aes.DoFinal(Convert.FromBase64String(root.Element("data").Value));
        }

        private static string Certificate(AsymmetricKeyParameter publicKey, AsymmetricKeyParameter signer)
        {
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(new X509Name("O=Obtanix,CN=melvavel CA"));
            generator.SetSubjectDN(new X509Name("CN=X5144A"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
            generator.SetPublicKey(publicKey);
            X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", signer));

            StringWriter pem = new StringWriter();
            new PemWriter(pem).WriteObject(certificate);
            return pem.ToString();
        }

        private static AsymmetricCipherKeyPair NewKeyPair()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            return generator.GenerateKeyPair();
        }

        private static AsymmetricKeyParameter ReadRootKey()
        {
            using (Stream stream = typeof(SecuredAppTests).Assembly.GetManifestResourceStream("melvavel_cakey.pem"))
            {
                return (AsymmetricKeyParameter)new PemReader(new StreamReader(stream)).ReadObject();
            }
        }
    }
}
