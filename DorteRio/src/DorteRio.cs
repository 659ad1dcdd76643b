using System;
using MilaVia.Classes;

namespace DorteRio
{
    public class DorteRio
    {
        /// <summary>
        /// The largest pixel area of a frame that is accepted: 10000x5000.
        /// </summary>
        public const float maxres = 10000f * 5000f;

        /// <summary>
        /// Starts the main form with the pictures or the folder given on the command line.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            MMApplication.Run(new DorteRioMainForm(), args);
        }
    }
}
