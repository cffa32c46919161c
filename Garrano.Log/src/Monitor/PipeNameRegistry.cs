/*
 * Writes the current pipe name into a text file in a Garrano folder under the user's local
 * application data, replacing any earlier contents. It creates the folder if it is missing, and a
 * failure is only printed to the console.
 */
using System;
using System.IO;

namespace Garrano.Log.Monitor
{
    public static class PipeNameRegistry
    {
        private static readonly string FolderPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Garrano"
        );

        private static readonly string FilePath = Path.Combine(FolderPath, "bim-pipe.txt");

        public static void Save(string pipeName)
        {
            try
            {
                Directory.CreateDirectory(FolderPath);
                File.WriteAllText(FilePath, pipeName);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[PipeNameRegistry] Failed to save: " + ex.Message);
            }
        }
    }
}
