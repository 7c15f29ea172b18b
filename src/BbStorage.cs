/*
 * Persists the beam history as JSON in a per-user, per-assembly isolated storage file. ReadList
 * loads it into a caller-supplied collection, and WriteList trims it to a fixed cap and rewrites
 * the file from scratch.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;

namespace BarcodeBeamer
{
    public class BbStorage
    {
        /// <summary>
        /// Cap on how many history entries WriteList keeps.
        /// </summary>
        private const int _maxStoredBeams = 500;

        /// <summary>
        /// Replaces beamList with the deserialized file contents. If the file is missing, storage
        /// is unavailable or the JSON fails to parse, the caller's collection is left as passed. A
        /// null result becomes an empty collection.
        /// </summary>
        public static void ReadList(ref ObservableCollection<BbMessage> beamList)
        {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            IsolatedStorageFileStream isoStream = null;
            StreamReader reader = null;

            try
            {
                isoStream = isoStore.OpenFile("BeamFile.txt", FileMode.Open, FileAccess.Read);
                reader = new StreamReader(isoStream);
                string json = reader.ReadToEnd();

                beamList = JsonConvert.DeserializeObject<ObservableCollection<BbMessage>>(json);

                reader.Close();
                isoStream.Close();
            }
            catch (FileNotFoundException) { } // No beam previously written.
            catch (IsolatedStorageException)  { } // No entitlement.
            catch (JsonException) 
            {
                // Problem with deserialization due to updated file format or a truncated or
                // malformed file.
                reader.Close();
                isoStream.Close();
            }

            if (beamList == null)
                beamList = new ObservableCollection<BbMessage>();
        }

        public static void WriteList(ObservableCollection<BbMessage> beamList)
        {
            if (IsolatedStorageFile.IsEnabled == true)
            {
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly();
                try
                {
                    // Delete old file if available.
                    isoStore.DeleteFile("BeamFile.txt");
                }
                catch (Exception) { }
                // Delete failures above are ignored, so a missing file on the first write does not
                // stop the new file being created.
                IsolatedStorageFileStream isoStream = isoStore.CreateFile("BeamFile.txt");

                StreamWriter writer = new StreamWriter(isoStream);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.TypeNameHandling = TypeNameHandling.All;

                // Only store a certain amount of beams in storage.
                if (beamList != null)
                    if (beamList.Count > _maxStoredBeams)
                        for (int i = beamList.Count; i > _maxStoredBeams; i--)
                            beamList.RemoveAt(i - 1);

                // The trim above edits the caller's collection in place, removing from the end.
                // With 503 entries, indices 502, 501 and 500 are removed, leaving the first 500.
                string json = JsonConvert.SerializeObject(beamList, settings);
                writer.Write(json);

                writer.Flush();
                writer.Close();
                isoStream.Close();
            }
        }
    }
}
