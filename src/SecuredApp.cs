using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using OpenSSL.Crypto;
using Obtanix.Sat.Crypto;

namespace Obtanix.Sat
{
    /// <summary>
    /// The secured application being built: the AEFs of the devices, the application to secure
    /// and the SA file to write.
    /// </summary>
    public class SecuredApp
    {
        private readonly List<Aef> aefList = new List<Aef>();
        private string selectedApp;
        private FileInfo appOutFile;

        /// <summary>
        /// Gets the AEFs added so far.
        /// </summary>
        public List<Aef> AefList
        {
            get { return aefList; }
        }

        /// <summary>
        /// Gets or sets the path of the application to secure.
        /// </summary>
        public string SelectedApp
        {
            get { return selectedApp; }
            set { selectedApp = value; }
        }

        /// <summary>
        /// Gets or sets the SA file to write.
        /// </summary>
        public FileInfo AppOutFile
        {
            get { return appOutFile; }
            set { appOutFile = value; }
        }

        /// <summary>
        /// Reads an AEF file and adds it.
        /// </summary>
        public void AddAef(FileInfo file)
        {
            Aef aef;
            using (FileStream stream = file.OpenRead())
            {
                aef = (Aef)new XmlSerializer(typeof(Aef)).Deserialize(stream);
            }
            aef.SetSource(file);
            AddAef(aef);
        }

        /// <summary>
        /// Adds an AEF whose certificate the root certificate signed.
        /// </summary>
        /// <exception cref="InvalidAefException">The root certificate did not sign it.</exception>
        public void AddAef(Aef aef)
        {
            if (!aef.IsValid())
                throw new InvalidAefException(aef.FileName);
            aefList.Add(aef);
        }

        /// <summary>
        /// Reads an SA file back as a control group.
        /// </summary>
        public ControlGroup ImportCG(FileInfo file)
        {
            using (FileStream stream = file.OpenRead())
            {
                return (ControlGroup)new XmlSerializer(typeof(ControlGroup)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Seals the selected application for every added AEF and writes the SA file.
        /// </summary>
        /// <exception cref="ImproperStateException">The application, the output file or the AEFs are missing.</exception>
        public void CreateSA()
        {
            if (SelectedApp == null || AppOutFile == null || aefList.Count == 0)
                throw new ImproperStateException("An application, an output file and at least one AEF are needed.");

            byte[] app = File.ReadAllBytes(SelectedApp);
            CryptoKey[] keys = aefList.Select(aef => aef.Certificate.PublicKey).ToArray();
            Envelope envelope = Encryption.EncryptWithKeys(keys, app);

            ControlGroup sa = new ControlGroup
            {
                AefList = new List<Aef>(aefList),
                IV = envelope.IV,
                Keys = envelope.Keys.ToList(),
                Data = envelope.Data
            };
            using (FileStream stream = AppOutFile.Create())
            {
                new XmlSerializer(typeof(ControlGroup)).Serialize(stream, sa);
            }
        }
    }
}
