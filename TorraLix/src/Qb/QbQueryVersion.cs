namespace TorraLix.Qb
{
    /// <summary>
    /// Represents a QuickBooks query version. 
    /// </summary>
    public sealed class QbQueryVersion
    {
        private string country;

        private short qbXmlMajorVersion;

        private short qbXmlMinorVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="QbQueryVersion"/> class.
        /// </summary>
        public QbQueryVersion()
        {
            // Defaults match the shared version used by QbCommunication: country US, qbXML 4.0.
            this.country = "US";
            this.qbXmlMajorVersion = 4;
            this.qbXmlMinorVersion = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QbQueryVersion"/> class.
        /// </summary>
        /// <param name="country">The country to be used by the qbXML version from the QuickBooks system.</param>
        /// <param name="qbXmlMajorVersion">The qbXML major version.</param>
        /// <param name="qbXmlMinorVersion">The qbXML minor version.</param>
        public QbQueryVersion(string country, short qbXmlMajorVersion, short qbXmlMinorVersion)
        {
            // No validation is done. A null country is kept, and Country later reads it back as
            // empty.
            this.country = country;
            this.qbXmlMajorVersion = qbXmlMajorVersion;
            this.qbXmlMinorVersion = qbXmlMinorVersion;
        }

        /// <summary>
        /// Gets or sets the country used by the qbXML version from the QuickBooks system. \n
        /// Valid inputs: US.
        /// </summary>
        public string Country 
        { 
            get 
            { 
                // Null reads back as empty and surrounding spaces are trimmed, so " US " is sent
                // as "US".
                return this.country == null ? "" : this.country.Trim(); 
            }
            set
            {
                this.country = value;
            }
        }

        /// <summary>
        /// Gets or sets the qbXML major version.
        /// </summary>
        public short QbXmlMajorVersion 
        { 
            get 
            { 
                return this.qbXmlMajorVersion; 
            }
            set
            {
                this.qbXmlMajorVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the qbXML minor version.
        /// </summary>
        public short QbXmlMinorVersion
        {
            get
            {
                return this.qbXmlMinorVersion;
            }
            set
            {
                this.qbXmlMinorVersion = value;
            }
        }
    }
}
