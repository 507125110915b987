using System;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    public static class DeliveryContactInfoParser
    {
        /// <summary>
        /// Only attributes that are present overwrite the contact; absent ones keep whatever the
        /// object already holds.
        /// </summary>
        public static void Parse(this DeliveryContactInfo contactInfo, XElement contactInfoXe, XNamespace ns)
        {
            if (contactInfoXe.Attribute("Name") != null)
            {
                contactInfo.FullName = contactInfoXe.Attribute("Name").Value;
            }
            if (contactInfoXe.Attribute("Email") != null)
            {
                contactInfo.Email = contactInfoXe.Attribute("Email").Value;
            }
            if (contactInfoXe.Attribute("MobilePhone") != null)
            {
                contactInfo.MobilePhone = contactInfoXe.Attribute("MobilePhone").Value;
            }
        }
    }
}
