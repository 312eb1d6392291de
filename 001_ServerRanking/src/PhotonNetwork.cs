using System;
using ExitGames.Client.Photon;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


internal enum JoinType
{
    /// <summary>
    /// Standard create room call. Will fail if game exists (room name).
    /// </summary>
    CreateGame,

    /// <summary>
    /// Standard join room call. May fail if room does not exist (room name).
    /// </summary>
    JoinGame,

    /// <summary>
    /// Special join call to get into random room of specified type (properties and maxPlayers). May fail if no open game fits.
    /// </summary>
    JoinRandomGame,

    /// <summary>
    /// Special join call to get into random room of specified type (properties and maxPlayers). Will create specified type of room otherwise.
    /// </summary>
    JoinOrCreateOnDemand,
}


/// <summary>
/// Enum for building the correct URL to send requests to.
/// </summary>
public enum ServerConnection
{
    MasterServer,

    GameServer,

    NameServer,
}

/// <summary>
/// Enum for tuning the log level of PUN. Choose between ErrorsOnly, Informational, Full.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,

    Informational,

    Full
}

/// <summary>
/// Used to define the type lobby a room will become part of. It sets defaults but can be changed for listing rooms.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}
