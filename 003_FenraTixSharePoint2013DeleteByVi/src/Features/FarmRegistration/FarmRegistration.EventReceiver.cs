/*
 * Supplies the farm registration feature base with this product's logging category and licensing
 * product, building a new list and a new ProductInfo on each property read.
 */
using FenraTix.SP2013.AppArch.SharePoint.Features;
using FenraTix.SP2013.Licensing;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenraTix.SharePoint2013.DeleteByView.Features.FarmRegistration
{
    [Guid("027e542c-1ae2-4869-a808-3a736b9a1ead")]
    public class FarmRegistrationEventReceiver : FarmRegistrationFeature
    {
        public override List<string> LoggingCategories
        {
            get { return new List<string>() { "Delete By View" }; }
        }

        public override IProduct Product
        {
            get { return new ProductInfo(); }
        }
    }
}
