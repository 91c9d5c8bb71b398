using System.Security.Cryptography.X509Certificates;

namespace App.Signing
{
    public sealed partial class CertificateInfo
    {
        private X509Certificate2 certificate;
        private string serialNumber;
        private string secondarySerialNumber;
        private bool isForeign;
        /// <summary>
        /// Parameterless construction runs Clear so a new instance starts
        /// from its defaults.
        /// </summary>
        public CertificateInfo()
        {
            Clear();
        }
        /// <summary>
        /// Sets each value through its property rather than the field, in this order: certificate
        /// reset, serial number, secondary serial number, then the foreign flag.
        /// </summary>
        public CertificateInfo(string serialNumber, string secondarySerialNumber, bool isForeign)
        {
            // An instance built this way starts without a certificate object.
            Certificate = null;
            SerialNumber = serialNumber;
            SecondarySerialNumber = secondarySerialNumber;
            IsForeign = isForeign;
        }
        public X509Certificate2 Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
        public string SecondarySerialNumber
        {
            get { return secondarySerialNumber; }
            set { secondarySerialNumber = value; }
        }
        public bool IsForeign
        {
            get { return isForeign; }
            set { isForeign = value; }
        }
        public string sThumbprint
        {
            get { return certificate.Thumbprint; }
        }
        /// <summary>
        /// Resets to no certificate, empty serial numbers and not foreign.
        /// </summary>
        public void Clear()
        {
            certificate = null;
            serialNumber = secondarySerialNumber = "";
            isForeign = false;
        }
    }
}
