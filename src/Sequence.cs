/*
 * Serializable data for one node of the cutscene graph, read by CutsceneManager; which fields
 * matter depends on SequenceType, and TargetGUIDs links to following nodes by GUID. The
 * constructor sets empty lists, the Narrator speaker, the Normal game type, flag 0 and -1 in the
 * games-played and condition counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Localization;

namespace CwtD
{
    [System.Serializable]
    public class Sequence
    {
        public Vector2 NodePosition;

        public string GUID;
        public string Name;
        public SequenceType SequenceType;
        public PlayableAsset Timeline;

        public Speaker Speaker;
        public List<LocalizedString> Lines;

        public List<LocalizedString> Prompts;
        public LocalizedString PromptQuestion;

        /// <summary>
        /// Order matters: index 0 is the default or true branch, index 1 the false branch, and for
        /// prompts the answer index picks the entry.
        /// </summary>
        public List<string> TargetGUIDs;

        //Condition
        public int GamesPlayed;
        public int HowManyLimbsHasThePlayerLostInTotal;
        public int HowManyTimesHaveFriendsDiedInTotal;
        public int HowManyLimbsHasThePlayerLostLastGame;
        /// <summary>
        /// Each Equation compares the save's counter with the matching number above; IsGreaterThan
        /// passes when the save's value is the larger.
        /// </summary>
        public Equation HowManyLimbsHasThePlayerLostInTotalEquation;
        public Equation HowManyTimesHaveFriendsDiedInTotalEquation;
        public Equation HowManyLimbsHasThePlayerLostLastGameEquation;

        //Game 
        public GameType GameType;
        public List<SpecialCard> SpecialCardWhiteList;

        //Flags
        public int FlagId;
        public enum FlagStateEnum { True, False}
        /// <summary>
        /// Not set by the constructor, so it defaults to True, the enum's first member.
        /// </summary>
        public FlagStateEnum FlagState;


        public Sequence(SequenceType sequenceType, Vector2 nodePosition, string guid)
        {
            SequenceType = sequenceType;
            NodePosition = nodePosition;

            GUID = guid;
            Name = "New Sequence";
            Timeline = null;
            Speaker = Speaker.Narrator;
            Lines = new List<LocalizedString>();
            Prompts = new List<LocalizedString>();
            TargetGUIDs = new List<string>();

            GamesPlayed = -1;
            HowManyLimbsHasThePlayerLostInTotal = -1;
            HowManyTimesHaveFriendsDiedInTotal = -1;
            HowManyLimbsHasThePlayerLostLastGame = -1;

            GameType = GameType.Normal;
            SpecialCardWhiteList = new List<SpecialCard>();

            FlagId = 0;
        }
    }
}
