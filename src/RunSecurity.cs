/*
 * A text Run that carries a Hevo.Core.Security, starting as Security.BadSecurity until one is
 * assigned.
 */
namespace Product.FuturePro
{
    /// <summary>
    /// Run for a complete security. 
    /// </summary>
    public class RunSecurity : System.Windows.Documents.Run
    {
        public Hevo.Core.Security Security
        {
            get { return _security; }
            set { _security = value; }
        }
        Hevo.Core.Security _security = Hevo.Core.Security.BadSecurity;
    }
}
