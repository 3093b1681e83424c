/*
 * Opens user or admin sessions by user ID, and closes them.
 */
namespace MBInterfacesNS
{
    public interface IMBServer
    {
        IMBUser ConnectUser(string userID);
        IMBAdmin ConnectAdmin(string userID);
        bool Disconnect(string userID);
    }
}
