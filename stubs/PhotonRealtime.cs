// Stand-in for Photon.Realtime's room options, lobby, player and room, used by the one in-process
// client of stubs/Photon.cs.
namespace Photon.Realtime;

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class Player
{
    public string NickName = "";
    public int ActorNumber = 1;
}

public class Room
{
    public string Name;
    public byte MaxPlayers;
    public bool IsVisible;
    public bool IsOpen;
}
