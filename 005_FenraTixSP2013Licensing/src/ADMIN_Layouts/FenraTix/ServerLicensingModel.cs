/*
 * Row bound to the server repeater: a farm server's id, display name and role, and whether it is
 * checked.
 */
namespace FenraTix.SP2013.Licensing.ADMIN_Layouts.FenraTix
{
    public class ServerLicensingModel
    {
        public System.Guid ServerId { get; set; }
        public string ServerName { get; set; }
        public bool Selected { get; set; }
        public string ServerType { get; set; }
    }
}
