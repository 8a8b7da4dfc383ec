// Stand-in for the host program's shared enumerations (work order kinds and the key identifiers
// of its key store), as the plug-in uses them.
namespace ELBETO.UniversalProgrammer.Base
{
    /// <summary>What a work order does to a card. The wizard uses the value as its radio index.</summary>
    public enum WorkInstructionType { Read = 0, Write = 1, Erase = 2, Move = 3 }

    /// <summary>The organisation's standard access data, or custom data in chosen blocks.</summary>
    public enum DataType { OrgStandard, Custom }

    public enum CredentialType { Sio, SioAndLegacy, Legacy, ElbetoAccess, iClass, Desfire }

    /// <summary>The role of a key inside one of the host's named key sets.</summary>
    public enum KeyIdentifier
    {
        MifareDefaultReaderToCardKey1,
        MasterHidAccessKey1,
        MasterHidAccessKey2,
        MasterHidAccessKey3,
        MadWriteKeyB,
        MigrateReadKeyAToHidAccessKeyAKey,
        MigrateReadKeyBToHidAccessKeyBKey,
        DummyKey1
    }
}
