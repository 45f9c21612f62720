/*
 * Holds shared constants: product metadata strings, carriage-return and indent text pieces used to
 * build the install summary, and the message codes the progress handler switches on.
 */
namespace CertManEX_Install {
    public static class Const {
        public const string PRODUCT_RELEASE_DATE = "1613829600";
        public const string PRODUCT_FEATURES = "0";
        public const string PRODUCT_NAME = "CertManEX";
        public const int NPOS = -1;
        public const string CR = "\r";
        public const string CR2 = "\r\r";
        public const string SPACE4 = "    ";
        public const int WM_PROGRESSBAR = 1;
        public const int WM_FINISHED = 2;
    }
}
