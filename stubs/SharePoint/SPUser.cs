// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPUser, SPUserToken): a user of a site collection.
namespace Microsoft.SharePoint
{
    public class SPUser
    {
        public SPUser(int id)
        {
            ID = id;
            UserToken = new SPUserToken(this);
        }

        public int ID { get; private set; }

        /// <summary>What the user may do in the site collection, where an item has no permissions of its own.</summary>
        public SPBasePermissions Permissions { get; set; }

        public SPUserToken UserToken { get; private set; }
    }

    public class SPUserToken
    {
        internal SPUserToken(SPUser user)
        {
            User = user;
        }

        internal SPUser User { get; private set; }
    }
}
