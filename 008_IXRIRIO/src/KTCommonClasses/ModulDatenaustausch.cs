/*
 * Persists a controller's cold-start memory image as a byte array in a fixed file under the user's
 * local application data, and reads it back. Speichern and Laden both go through the small
 * BinaryFormatter class defined here. That class writes the array as binary XML via
 * DataContractSerializer and reads it back from the start of the stream. Laden reports the outcome
 * in a SpeicherabbildRegler, pairing the bytes with a status, so callers must check Status and
 * also handle a null image.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace IXRIRIO.KTCommonClasses
{
    class ModulDatenaustausch
    {
        public enum StatusAbbildAuslesen { AllesOK, SonstigerFehler };
        /// <summary>
        /// Result of Laden: Speicherabbild stays null both when no file exists (Status AllesOK) and
        /// when deserialization fails (Status SonstigerFehler).
        /// </summary>
        public struct SpeicherabbildRegler
        {
            public byte[]? Speicherabbild;
            public StatusAbbildAuslesen Status;
        }

        public static class KaltstartabbildAustausch
        {
            /// <summary>
            /// Folder shared by both methods; Speichern creates it on demand, while Laden only
            /// checks whether the file exists.
            /// </summary>
            static string strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\LandeBex\KTCommSCM\";
            static string strFilePath = Path.Combine(strPath, "KaltstartAbbild.bin");
            /// <summary>
            /// Creates the folder if needed, and FileMode.Create replaces any earlier file. Returns
            /// false when the image cannot be written into the opened file.
            /// </summary>
            public static bool Speichern(byte[] Abbild)
            {
                bool bSuccessful = true;

                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }

                using (FileStream fs = new (strFilePath, FileMode.Create))
                {
                    BinaryFormatter bf = new ();

                    try
                    {
                        bf.Serialize(fs, Abbild);
                    }
                    catch (SerializationException e)
                    {
                        Trace.WriteLine("Failed to serialize. Reason: " + e.Message);
                        bSuccessful = false;
                    }
                    finally
                    {
                        fs.Close();
                    }
                }

                return bSuccessful;
            }

            /// <summary>
            /// Returns AllesOK with a null image when the file is absent, so a missing file counts
            /// as success. Only a SerializationException turns into SonstigerFehler; exceptions
            /// from opening the file reach the caller.
            /// </summary>
            public static SpeicherabbildRegler Laden()
            {
                SpeicherabbildRegler Abbild = new ();
                Abbild.Status = StatusAbbildAuslesen.AllesOK;

                if (File.Exists(strFilePath))
                {
                    using FileStream fs = new (strFilePath, FileMode.Open);

                    BinaryFormatter bf = new ();
                    try
                    {
                        // Deserialize rewinds the stream itself and reads with maximal reader
                        // quotas, so an image of any length the file holds is accepted.
                        Abbild.Speicherabbild = (byte[])bf.Deserialize(fs, typeof(byte[]));
                    }
                    catch (SerializationException e)
                    {
                        Trace.WriteLine("Failed to deserialize. Reason: " + e.Message);
                        Abbild.Status = StatusAbbildAuslesen.SonstigerFehler;
                    }
                    finally
                    {
                        fs.Close();
                    }
                }

                return Abbild;
            }

        }

    }

    //BinaryFormatter ersetzt durch DataContractSerializer, aber die Funktionalitaet muesste soweit gleich sein.
    public class BinaryFormatter
    {
        /// <summary>
        /// Writes obj as binary XML through a DataContractSerializer keyed on obj.GetType(). Any
        /// failure is thrown as a SerializationException.
        /// </summary>
        public void Serialize(Stream serializationStream, Object obj)
        {
            try
            {
                // The contract is taken from the runtime type, so a byte[] passed in is written
                // with a byte-array contract that Deserialize can read back with typeof(byte[]).
                DataContractSerializer DatenstromSerialisierer = new DataContractSerializer(obj.GetType());

                using XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(serializationStream);
                DatenstromSerialisierer.WriteObject(writer, obj);
            }
            catch (Exception e)
            {
                throw new SerializationException(e.Message, e);
            }

        }

        /// <summary>
        /// Rewinds to position 0, so the stream must be seekable and is always read from its start.
        /// Any failure is thrown as a SerializationException.
        /// </summary>
        public object Deserialize(Stream serializationStream, Type t)
        {
            try
            {
                object obj;
                // Setting Position throws on a non-seekable stream, and that exception is wrapped
                // like every other failure.
                serializationStream.Position = 0;
                DataContractSerializer RohrSortimentDatenstromSerialisierer = new DataContractSerializer(t);
                using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(serializationStream, XmlDictionaryReaderQuotas.Max))
                {
                    obj = RohrSortimentDatenstromSerialisierer.ReadObject(reader);
                }
                return obj;
            }
            catch (Exception e)
            {
                throw new SerializationException(e.Message, e);
            }
        }

    } // end class BinaryFormatter

}
