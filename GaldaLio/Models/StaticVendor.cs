/*
 * Singleton that holds one Vendedor: the private constructor leaves Instance as the only object,
 * and VendedorStatic starts as an empty Vendedor.
 */
namespace GaldaLio.Models
{
    public class StaticVendor
    {
        private StaticVendor()
        {

        }

        public static StaticVendor Instance { get; } = new StaticVendor();

        private Vendedor vendedor = new Vendedor();

        public Vendedor VendedorStatic
        {
            get { return vendedor; }
            set { vendedor = value; }
        }

    }
}
