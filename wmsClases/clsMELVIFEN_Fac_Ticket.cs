/// <summary>
/// Holds a single Tickets string behind a plain settable property.
/// </summary>
public class clsMELVIFEN_Fac_Ticket
{
    private string lStTickets;
    public string Tickets
    {
        get { return lStTickets; }
        set { lStTickets = value; }
    }
}
