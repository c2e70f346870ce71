/*
 * Initialize and Terminate do no work and each returns 1.
 */
namespace evveVan.Spider
{
    public class SpiderInit {
        public static int Initialize() { return 1; }
        public static int Terminate() { return 1; }
    }
}
