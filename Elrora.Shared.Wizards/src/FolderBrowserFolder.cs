/*
 * Names a fixed set of folder locations, each with an explicit integer value; the values are not
 * sequential, so they form no contiguous range.
 */
namespace Elrora.Shared.Wizards
{
    public enum FolderBrowserFolder
    {
        Desktop = 0,
        Favorites = 6,
        MyComputer = 17,
        MyDocuments = 5,
        MyPictures = 39,
        NetAndDialupConnections = 49,
        NetoworkNeighborhood = 18,
        Printers = 4,
        Recent = 8,
        SendTo = 9,
        StartMenu = 11,
        Templates = 21
    }
}
