using System;

namespace TorraLix.Qb
{
    /// <summary>
    /// This class stores the name and the event tag of the QuickBooks Add-Ons menu
    /// Description:
    /// AddOns > MyCompany > Menu1, Menu2, Menu3,..
    /// AddOns > MyCompany are treated as parrent entities
    /// Menu1, Menu2, Menu3,.. are treated as child entities of AddOns > MyCompany
    /// QbMenuItem stores the infroamation about Menu1, Menu2, Menu3,...,etc
    /// AddOns > MyCompany > Menu1
    ///                    > Menu2
    ///                    > Menu3
    ///                    > etc...
    /// 
    /// </summary>
    public sealed class QbMenuItem
    {
        private string name;
        private string tag;

        #region Constructors and Destructors

        /// <summary>
        /// Both values are kept as given; the properties below trim them when read.
        /// </summary>
        public QbMenuItem(string name, string tag)
        {
            this.name = name;
            this.tag = tag;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns an empty string for a null name, so callers never see null.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.name == null)
                    return "";
                else
                    return this.name.Trim();
            }
        }


        /// <summary>
        /// The tag is what an Add-Ons menu click reports back, so it is trimmed the same way as the
        /// name.
        /// </summary>
        public string Tag
        {
            get
            {
                if (this.tag == null)
                    return "";
                else
                    return this.tag.Trim();
            }
        }


        #endregion
    }
}
