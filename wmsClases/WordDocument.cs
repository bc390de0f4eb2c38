using System.IO;

/// <summary>
/// Opciones de Formato y Tipo de Documento
/// </summary>
public enum FormatoMensaje
{
    /// <summary>
    /// The values are explicit so stored or exchanged integers keep mapping to the same member. A
    /// new member must not renumber these.
    /// </summary>
    TEXT = 0,
    HTML = 1
}

public enum Importancia
{
    LOW = 0,
    NORMAL = 1,
    HIGH = 2
}

public enum Confidencialidad
{
    NORMAL = 0,
    PERSONAL = 1,
    PRIVATE = 2,
    CONFIDENTIAL = 3
}

/// <summary>
/// The ResourceScope enumeration conveys scope information in enumerations.
/// </summary>
public enum ResourceScope
{
    Connected = 0x00000001,
    GlobalNetwork = 0x00000002,
    Remembered = 0x00000003,
    Recent = 0x00000004,
    Context = 0x00000005
}

/// <summary>
/// The ResourceType enumeration conveys type information in enumerations.
/// </summary>
public enum ResourceType
{
    /// <summary>
    /// The values are not contiguous: Reserved is 8, so code must not assume a 0 to 3 range.
    /// </summary>
    Any = 0x00000000,
    Disk = 0x00000001,
    Print = 0x00000002,
    Reserved = 0x00000008
}

public enum ResourceDisplaytype
{
    Generic = 0x00000000,
    Domain = 0x00000001,
    Server = 0x00000002,
    Share = 0x00000003,
    File = 0x00000004,
    Group = 0x00000005,
    Network = 0x00000006,
    Root = 0x00000007,
    Shareadmin = 0x00000008,
    Directory = 0x00000009,
    Tree = 0x0000000A,
    Ndscontainer = 0x0000000B
}
