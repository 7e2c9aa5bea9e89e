using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Singleton that holds the scenario in use: the gear, the placements and each phase's answers
    /// that the trainee is scored against, and what the C-arm allows. Until a scenario is imported it
    /// holds the built-in default, Resources/DefaultScenario.json, read by the same code as an import.
    /// </summary>
    public class GameData
    {
        /// <summary>How far, in metres, a placement may be from a position and still count as it.</summary>
        private const float closeEnoughDistance = 0.3f;

        private static GameData instance;

        public UserInfo.UserGear[] correctGear;
        /// <summary>One a phase, in order.</summary>
        public PhaseInfoForScoring[] correctPhaseInfo;
        public int[] possibleRAO;
        public int[] possibleCaud;
        /// <summary>The plate positions for a high and a low SID, high first.</summary>
        public int[] possibleSID;

        private List<Tuple<UserInfo.UserAvatar, String>> staff;
        private Dictionary<UserInfo.SIDPos, int> sidPlatePositions;
        private Placement avatar;
        private Placement tableShield;
        private Placement ceilingShield;

        /// <summary>
        /// The scenario in use; the default one before any import.
        /// </summary>
        public static GameData GetInstance()
        {
            if (instance == null)
            {
                instance = new GameData(JSON.Parse(Resources.Load<TextAsset>("DefaultScenario").text));
            }
            return instance;
        }

        /// <summary>
        /// Makes the scenario the one in use. A scenario that lacks an entry, or names an unknown gear,
        /// avatar, quality or SID, throws and leaves the scenario in use as it was.
        /// </summary>
        public static void SetInstanceFromJson(JSONNode scenario)
        {
            instance = new GameData(scenario);
        }

        private GameData(JSONNode scenario)
        {
            correctGear = Entry(scenario, "gear").Select(g => Named<UserInfo.UserGear>(g.Value)).ToArray();
            staff = Entry(scenario, "staff").Select(s => Tuple.Create(Named<UserInfo.UserAvatar>(Entry(s.Value, "role")), Entry(s.Value, "name").Value)).ToList();
            possibleRAO = Entry(scenario, "possibleRAO").Select(n => n.Value.AsInt).ToArray();
            possibleCaud = Entry(scenario, "possibleCaud").Select(n => n.Value.AsInt).ToArray();
            JSONNode sid = Entry(scenario, "SID");
            sidPlatePositions = new Dictionary<UserInfo.SIDPos, int>
            {
                { UserInfo.SIDPos.High, Entry(sid, "High").AsInt },
                { UserInfo.SIDPos.Low, Entry(sid, "Low").AsInt }
            };
            possibleSID = new int[] { getSID(UserInfo.SIDPos.High), getSID(UserInfo.SIDPos.Low) };
            avatar = new Placement(Entry(scenario, "avatar"));
            tableShield = new Placement(Entry(scenario, "tableShield"));
            ceilingShield = new Placement(Entry(scenario, "ceilingShield"));
            correctPhaseInfo = Entry(scenario, "phases").Select(p => new PhaseInfoForScoring
            {
                correctPrompt = p.Value["prompts"] == null || p.Value["prompts"].Count == 0 ? null : p.Value["prompts"].Select(s => s.Value.Value).ToArray(),
                correctQuality = Named<UserInfo.Quality>(Entry(p.Value, "quality")),
                correctSID = Named<UserInfo.SIDPos>(Entry(p.Value, "SID")),
                correctBed = Entry(p.Value, "bed").AsInt,
                correctCollimation = Entry(p.Value, "collimation").AsInt,
                correctZoom = Entry(p.Value, "zoom").AsInt,
                shouldDoRoadmap = Entry(p.Value, "roadmap").AsBool,
                correctRAO = Entry(p.Value, "RAO").AsInt,
                correctCaud = Entry(p.Value, "caud").AsInt
            }).ToArray();
        }

        private static JSONNode Entry(JSONNode node, string key)
        {
            return node[key] ?? throw new FormatException("The scenario lacks the entry '" + key + "'.");
        }

        private static T Named<T>(JSONNode node) where T : struct, Enum
        {
            if (!Enum.IsDefined(typeof(T), node.Value))
            {
                throw new FormatException("The scenario names an unknown " + typeof(T).Name + ": '" + node.Value + "'.");
            }
            return Enum.Parse<T>(node.Value);
        }

        /// <summary>
        /// Each staff member's role and name.
        /// </summary>
        public List<Tuple<UserInfo.UserAvatar, String>> getStaff() { return staff; }

        public UserInfo.SIDPos getSID(int platePosition)
        {
            return platePosition == sidPlatePositions[UserInfo.SIDPos.Low] ? UserInfo.SIDPos.Low : UserInfo.SIDPos.High;
        }

        public int getSID(UserInfo.SIDPos sid) { return sidPlatePositions[sid]; }

        /// <returns>The index of the possible position close enough to the location, or -1.</returns>
        public int getAvatarLocation(Vector3 location) { return avatar.IndexOf(location); }

        public int getTableShieldLocation(Vector3 location) { return tableShield.IndexOf(location); }

        public int getCeilingShieldLocation(Vector3 location) { return ceilingShield.IndexOf(location); }

        public Vector3 getCorrectAvatarPlacement() { return avatar.correct; }

        public Vector3 getCorrectTableShieldPlacement() { return tableShield.correct; }

        public Vector3 getCorrectCeilingShieldPlacement() { return ceilingShield.correct; }

        public static bool closeEnough(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) <= closeEnoughDistance; }

        /// <summary>
        /// The three possible positions of a placed object, and the correct one.
        /// </summary>
        private class Placement
        {
            private readonly Vector3Json[] positions;
            public readonly Vector3 correct;

            public Placement(JSONNode node)
            {
                positions = Entry(node, "positions").Select(p => new Vector3Json(Entry(p.Value, "x").AsFloat, Entry(p.Value, "y").AsFloat, Entry(p.Value, "z").AsFloat)).ToArray();
                Vector3Json c = positions[Entry(node, "correct").AsInt];
                correct = new Vector3(c.x, c.y, c.z);
            }

            public int IndexOf(Vector3 location)
            {
                return Array.FindIndex(positions, p => closeEnough(new Vector3(p.x, p.y, p.z), location));
            }
        }
    }
}
