namespace MireTec.Areas.Admin.Models
{
    /// <summary>
    /// The kinds of the domain warehouse (DomainWarehouse.Type).
    /// </summary>
    public enum DomainType
    {
        NewReg = 1,
        ExpiredDomain = 2,
        FreeDomain = 3
    }
}
