/*
 * Gates the plugin's commands by license: every command constructor shown calls CompruebaLicencia,
 * which checks the running license's key ID against a fixed list and throws if it is not there, so
 * the command is never built.
 */
using System;
using Digi21.DigiNG;

namespace DalmeNia
{
    internal static class GestorLicencias
    {
        // IDs autorizados 
        internal static void CompruebaLicencia()
        {
            // Matching is exact string comparison, and a null key ID falls through to default.
            switch (DigiNG.LicenseInfo.KeyID)
            {
                case "250849541658999936":
                case "111509702541629073":
                case "117050081":
                case "757548516":
                case "142985100":
                case "333132327":
                case "747000971":
                case "742587249":
                case "853098386":
                case "1251498394":
                case "1849803116":
                case "466299006":
                case "1909026360":
                case "145509208833":
                case "1977337262":
                case "744384445":
                case "873660163":
                    
                    break;
                default:
                    // The exception leaves the calling constructor before any event handlers are
                    // attached.
                    throw new Exception("No tienes licencia para ejecutar esta orden");
            }
        }
    }
}
