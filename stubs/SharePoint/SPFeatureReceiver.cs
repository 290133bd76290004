// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPFeatureReceiver, SPFeatureReceiverProperties, SPFeature): feature event receivers.
namespace Microsoft.SharePoint
{
    public abstract class SPFeatureReceiver
    {
        public virtual void FeatureActivated(SPFeatureReceiverProperties properties)
        {
        }

        public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }
    }

    public class SPFeatureReceiverProperties
    {
        public SPFeatureReceiverProperties(SPFeature feature)
        {
            Feature = feature;
        }

        public SPFeature Feature { get; private set; }
    }

    public class SPFeature
    {
        public SPFeature(object parent)
        {
            Parent = parent;
        }

        /// <summary>What the feature is activated on: an SPWebService for a farm-scoped feature.</summary>
        public object Parent { get; private set; }
    }
}
