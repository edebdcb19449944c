/*
 * Checks the bytes SaveFile.SaveSave writes. Each test instance points HOME at its own temporary
 * folder, sets counters and flags on a new SaveFile, saves it, then reads back the one .save file
 * found under that folder.
 */
using System;
using System.IO;
using System.Linq;
using CwtD;
using Xunit;

namespace CwtD.Tests
{
    public class SaveFileTests
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "cwtd-save-" + Guid.NewGuid().ToString("N"));

        public SaveFileTests()
        {
            // The save goes under the user's Documents folder, which must exist to be found.
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            // HOME is set for the whole test process, so the save lands under this instance's
            // folder and SavedBytes searches only there.
            Environment.SetEnvironmentVariable("HOME", _home);
        }

        private byte[] SavedBytes()
        {
            // Single throws unless exactly one .save file exists anywhere under the folder, so a
            // missing or duplicated save also fails the test.
            return File.ReadAllBytes(Directory.GetFiles(_home, "*.save", SearchOption.AllDirectories).Single());
        }

        [Fact]
        public void SaveSaveWritesCountersThenFlagsBitZeroFirst()
        {
            SaveFile save = new SaveFile
            {
                GamesPlayed = 5,
                HowManyLimbsHasThePlayerLostInTotal = 10,
                HowManyTimesHaveFriendsDiedInTotal = 20,
                HowManyLimbsHasThePlayerLostLastGame = 7
            };
            save.SetFlagValue(0, true);
            save.SetFlagValue(3, true);

            Assert.True(save.SaveSave());
            // The last byte holds the flags with flag 0 as bit 0: flags 0 and 3 give 0b0001 +
            // 0b1000 = 0b1001.
            Assert.Equal(new byte[] { 29, 66, 133, 0b1001 }, SavedBytes());
        }

        [Fact]
        public void FlagPastTheFirstEightAddsASecondFlagByte()
        {
            SaveFile save = new SaveFile();
            save.SetFlagValue(9, true);

            Assert.True(save.SaveSave());
            // With counters left at zero, flag 9 falls into a second flag byte as bit 9 − 8 = 1,
            // giving 0b10.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0b10 }, SavedBytes());
        }
    }
}
