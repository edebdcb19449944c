/*
 * Holds the player's progress in memory and writes it to a binary file in a folder under the
 * user's Documents. The progress is four counters clamped to 0 to 63 and a growable list of
 * boolean flags. The file starts with three bytes that pack the four 6-bit counters, followed by
 * one byte per eight flags, lowest bit first. SaveSave writes the current fields. LoadSavePC reads
 * them back into out parameters and returns false when the file is missing, cannot be opened or is
 * shorter than three bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = System.Random;

namespace CwtD
{
    public class SaveFile
    {
        // 8 save flags per byte; 6 bits for game data counters
        #region Data
        private int _gamesPlayed;
        private int _howManyLimbsHasThePlayerLostInTotal;
        private int _howManyTimesHaveFriendsDiedInTotal;
        private int _howManyLimbsHasThePlayerLostLastGame;
        /// <summary>
        /// Clamping to 0..63 keeps each counter within the 6 bits it gets in the file, so 70 is
        /// stored as 63 and -1 as 0.
        /// </summary>
        public int GamesPlayed { get { return _gamesPlayed; } set { _gamesPlayed = Mathf.Clamp(value, 0, 63); } }
        public int HowManyLimbsHasThePlayerLostInTotal { get { return _howManyLimbsHasThePlayerLostInTotal; } set { _howManyLimbsHasThePlayerLostInTotal = Mathf.Clamp(value, 0, 63); } }
        public int HowManyTimesHaveFriendsDiedInTotal { get { return _howManyTimesHaveFriendsDiedInTotal; } set { _howManyTimesHaveFriendsDiedInTotal = Mathf.Clamp(value, 0, 63); } }
        public int HowManyLimbsHasThePlayerLostLastGame { get { return _howManyLimbsHasThePlayerLostLastGame; } set { _howManyLimbsHasThePlayerLostLastGame = Mathf.Clamp(value, 0, 63); } }

        private List<bool> _flags = new List<bool>();
        #endregion

        #region SavingAndLoading

        public SaveFile()
        {
            GamesPlayed = 0;
            HowManyLimbsHasThePlayerLostInTotal = 0;
            HowManyTimesHaveFriendsDiedInTotal = 0;
            HowManyLimbsHasThePlayerLostLastGame = 0;
        }

        public void ResetBase()
        {
            GamesPlayed = 0;
            HowManyLimbsHasThePlayerLostInTotal = 0;
            HowManyTimesHaveFriendsDiedInTotal = 0;
            HowManyLimbsHasThePlayerLostLastGame = 0;
        }


        /// <summary>
        /// Grows the list eight entries at a time, so its length stays a multiple of eight and
        /// saving writes every flag; setting index 9 on an empty list adds sixteen entries. The
        /// index must not be negative: the loop then adds nothing and the indexer throws.
        /// </summary>
        public void SetFlagValue(int index, bool value)
        {
            while (_flags.Count <= index)
            {
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
                _flags.Add(false);
            }

            _flags[index] = value;
        }

        /// <summary>
        /// Flags that were never set read as false, and so do negative indices.
        /// </summary>
        public bool GetFlagValue(int index)
        {
            if (index >= _flags.Count || index < 0)
            {
                return false;
            }

            return _flags[index];
        }

        private void TurnBaseSaveToValues(byte[] bytes, out int gamesPlayed, out int howManyLimbsHasThePlayerLostInTotal, out int howManyTimesHaveFriendsDiedInTotal, out int howManyLimbsHasThePlayerLostLastGame)
        {
            gamesPlayed = 0;
            howManyLimbsHasThePlayerLostInTotal = 0;
            howManyTimesHaveFriendsDiedInTotal = 0;
            howManyLimbsHasThePlayerLostLastGame = 0;

            if (bytes.Length != 3)
            {
                throw new ArgumentException("TurnBaseSaveToValues only takes an array of three bytes!");
            }

            // Layout: games played sits in bits 0-5 of byte 2. Limbs lost in total take bits 6-7
            // of byte 2 plus bits 0-3 of byte 1. Friends' deaths take bits 4-7 of byte 1 plus bits
            // 0-1 of byte 0. Limbs lost last game take bits 2-7 of byte 0. Addition binds tighter
            // than &, so each sum is masked as a whole.
            gamesPlayed = bytes[2] & 63;
            howManyLimbsHasThePlayerLostInTotal = (bytes[2] >> 6) + (bytes[1] << 2) & 63;
            howManyTimesHaveFriendsDiedInTotal = (bytes[1] >> 4) + (bytes[0] << 4) & 63;
            howManyLimbsHasThePlayerLostLastGame = (bytes[0] >> 2) & 63;
        }

        private byte[] TurnValuesToBaseSave(int gamesPlayed, int howManyLimbsHasThePlayerLostInTotal, int howManyTimesHaveFriendsDiedInTotal, int howManyLimbsHasThePlayerLostLastGame)
        {
            byte[] byteArray = new byte[3];
            // This is the inverse of TurnBaseSaveToValues. For games 5 and limbs 7, byte 2 = (5 +
            // 448) & 0xFF = 197. Decoding gives 197 & 63 = 5, and 197 >> 6 = 3 plus byte 1's 1 <<
            // 2 rebuilds 7.
            byteArray[2] = (byte)((gamesPlayed + (howManyLimbsHasThePlayerLostInTotal << 6)) & 0xFF);
            byteArray[1] = (byte)((howManyLimbsHasThePlayerLostInTotal >> 2) + ((howManyTimesHaveFriendsDiedInTotal << 4) & 0xFF));
            byteArray[0] = (byte)((howManyTimesHaveFriendsDiedInTotal >> 4) + ((howManyLimbsHasThePlayerLostLastGame << 2) & 0xFF));

            return byteArray;
        }

        public bool SaveSave()
        {
            return SaveSavePC();
        }


        private bool LoadSavePC(out int gamesPlayed, out int howManyLimbsHasThePlayerLostInTotal, out int howManyTimesHaveFriendsDiedInTotal, out int howManyLimbsHasThePlayerLostLastGame, out List<bool> flags)
        {
            gamesPlayed = 0;
            howManyLimbsHasThePlayerLostInTotal = 0;
            howManyTimesHaveFriendsDiedInTotal = 0;
            howManyLimbsHasThePlayerLostLastGame = 0;
            flags = new List<bool>();

            string filePath = GetPCSaveFilePath();
            if (!File.Exists(filePath))
            {
                return false;
            }

            FileStream fileStream;
            BinaryReader binaryReader;
            try
            {
                fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                binaryReader = new BinaryReader(fileStream);
            }
            catch (Exception e)
            {
                Debug.LogError("Could not read the save!");
                Debug.LogException(e);
                return false;
            }

            // ReadBytes returns fewer bytes at the end of the file instead of throwing, so a short
            // file is caught by the length check below.
            byte[] baseBytes = binaryReader.ReadBytes(3);

            if (baseBytes.Length < 3)
            {
                binaryReader.Close();
                fileStream.Close();
                return false;
            }

            TurnBaseSaveToValues(baseBytes, out gamesPlayed, out howManyLimbsHasThePlayerLostInTotal,
                out howManyTimesHaveFriendsDiedInTotal, out howManyLimbsHasThePlayerLostLastGame);
            byte curByte;
            // Every byte after the first three becomes eight flags, bit j of the i-th byte giving
            // flag 8i + j; for example, 0b00000101 yields flags 0 and 2 as true.
            for (int i = 0; i < fileStream.Length - 3; i++)
            {
                curByte = binaryReader.ReadByte();
                for (int j = 0; j < 8; j++)
                {
                    flags.Add(((curByte >> j) & 0b1) == 1);
                }
            }

            binaryReader.Close();
            fileStream.Close();
            return true;
        }

        private bool SaveSavePC()
        {
            FileStream fileStream;
            BinaryWriter binaryWriter;
            string filePath = GetPCSaveFilePath();
            try
            {
                string dir = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // FileMode.Create replaces any existing save entirely.
                fileStream = File.Open(filePath, FileMode.Create, FileAccess.Write);
                binaryWriter = new BinaryWriter(fileStream);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }

            byte[] bytes =
                TurnValuesToBaseSave(_gamesPlayed, _howManyLimbsHasThePlayerLostInTotal,
                    _howManyTimesHaveFriendsDiedInTotal, _howManyLimbsHasThePlayerLostLastGame);

            binaryWriter.Write(bytes);

            int flagByteCount = _flags.Count / 8;
            for (int i = 0; i < flagByteCount; i++)
            {
                byte currentFlagByte = 0b_0000;
                for (int j = 0; j < 8; j++)
                {
                    // The eight bit values are distinct, so adding them equals OR-ing them; flags
                    // true, false, true followed by five false give 5.
                    currentFlagByte += (byte)(_flags[(8 * i) + j] ? 0b1 << j : 0);
                }

                binaryWriter.Write(currentFlagByte);
            }

            binaryWriter.Close();
            fileStream.Close();

            return true;
        }

        private string GetPCSaveFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "Cards with the Devil", "Save", Constants.PCSaveFileName);
        }
        #endregion
    }
}
