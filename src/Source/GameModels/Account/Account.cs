/*
 * Declares an Account model that holds no data and has only a parameterless constructor.
 */
using Gravity.IxvoVia;

namespace Gravity.IxvoVia
{ 
    public class Account
    {
        public Account() { }
    }
}
