/*
 * Holds one shared ISparkProcess on a single static instance, so code can assign it once and read
 * it elsewhere; it stays null until assigned.
 */
using Galdevia.UCA.SparkManager;

namespace dorlanix.Info
{
    public class SparkProcessFactory
    {
        private static readonly SparkProcessFactory instance = new SparkProcessFactory();
        private ISparkProcess process;

        public static SparkProcessFactory Instance
        {
            get
            {
                return instance;
            }

        }

        public ISparkProcess SparkProcess
        {
            get
            {
                return process;
            }
            set
            {
                process = value;
            }
        }
    }
}
