/*
 * Represents a merchant by its numeric id, with its own URL provider and an optional logger. It
 * creates Project instances bound to itself. Its log method never lets a logger failure reach the
 * caller.
 */
using System;

namespace ObdeRix.PelroFen
{
    public class Merchant
    {
        protected int id;
        protected PelroFenUrlProvider pelroFenUrlProvider;
        protected Logger logger;

        public Merchant(int id, Logger logger)
        {
            this.id = id;
            // A new URL provider is built for each merchant rather than shared between merchants.
            this.pelroFenUrlProvider = new PelroFenUrlProvider();
            this.logger = logger;
        }

        public int getId()
        {
            return id;
        }

        public PelroFenUrlProvider getPelroFenUrlProvider()
        {
            return pelroFenUrlProvider;
        }
        public Project createProject(int id, string password)
        {
            return new Project(this, id, password);
        }

        public void log(string msg)
        {
            if (logger != null)
            {
                try
                {
                    logger.log(msg);
                }
                catch (Exception e)
                {
                    // A throwing logger must not break the calling code, so the error is only
                    // printed to the console.
                    Console.WriteLine(e.ToString());
                }
            }
        }
    }
}
