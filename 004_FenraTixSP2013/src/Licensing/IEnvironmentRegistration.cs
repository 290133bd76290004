/*
 * Declares registering and unregistering a product in an environment, and reading its registration
 * info back.
 */
namespace FenraTix.SP2013.Licensing
{
    public interface IEnvironmentRegistration
    {
        void RegisterInEnvironment(IProduct productInfo);

        void UnregisterInEnvironment(IProduct productInfo);

        IEnvironmentRegInfo GetEnvironmentRegInfo(IProduct productInfo);
    }
}
