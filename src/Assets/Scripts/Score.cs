using System.Collections.Generic;
using System.Linq;
using System;

namespace Assets.Scripts
{
    public class Score
    {

        public const int ProtectiveWearIndex = 0;
        public const int AvatarAndShieldingIndex = 1;
        /// <summary>
        /// The first sixteen members, LeadApron to Skirt, must keep the same order as
        /// UserInfo.UserGear, because gear values are cast between the two enums by number. Some
        /// names differ between them. Loops treat Skirt as the last gear member.
        /// </summary>
        public enum ElementNames
        {
            LeadApron, ThyroidShield, ProtectiveEyewear, PersonalDosimeter, ProtectGloves, ProtectCap, GonadShield, RubberGloves,
            GasMask, Helmet, Boots, BigDosimeter, HazmatSuit, CookingApron, SunGlasses, Skirt, 
            AvatarPlacement, TableShieldPlacement, CielingShieldPlacement,
            CommPrompts, Quality, SID, BedHeight, Collimation, Zoom, Roadmap, RAO, Caud, TotalTabScore
        };


        /// <summary>
        /// Average of all tab totals, kept within 0..100 and refreshed after every update call.
        /// </summary>
        public float TotalGameScore { get; private set; }

        /**
         *   Protective Essentials, Avatar&Shielding
         *   In the index: - the header tab, Phases.
         *  0 - Protective Essentials
         *  1 - Avatar & Shielding
         *  2-n - Phase Name
         */
        public Dictionary<ElementNames, float>[] phaseScores;
        /// <summary>
        /// Only gear, placement and TotalTabScore have descriptions here. Phase elements are
        /// described from GameData instead.
        /// </summary>
        private Dictionary<ElementNames, String> elementDescs;
        /// <summary>
        /// Phases are numbered from 1, so phase n sits at index EndOfImplicitPhases + n. Phase 1 is
        /// tab 2, right after the two header tabs.
        /// </summary>
        public const int EndOfImplicitPhases = 1;

        // Calculate roadmap score for notification, as it can change
        public float getRoadmapScore(int phase)
        {
            // phase is 1-based, like phaseNum in UserInfo.
            return phaseScores[EndOfImplicitPhases+phase][ElementNames.Roadmap];
        }

        /**
         * Constructs a new empty score objects.
         * We will use the gears correct array to fill all gears with 0 and the rest with -1.
         * We will fill the header tabs with empty scores.
         * We will fill the different phases with empty scores.
         */
        public Score(int numOfPhases, int[] correctGear)
        {
            // One slot per phase plus the two header tabs: 3 phases give 5 tabs, with the phases
            // at 2, 3 and 4.
            phaseScores = new Dictionary<ElementNames, float>[1 + numOfPhases + EndOfImplicitPhases];

            // 0 - the header protective essentials which consists of the gear.
            phaseScores[ProtectiveWearIndex] = new Dictionary<ElementNames, float>();
            for (int i = 0; i <= (int)ElementNames.Skirt; i++)
            {
                // Gear in the correct set starts at 0. Any other gear gets -1, which CalcTabScore
                // leaves out of the total.
                if (correctGear.Contains(i))
                {
                    phaseScores[ProtectiveWearIndex].Add((ElementNames)i, 0);
                }
                else
                {
                    phaseScores[ProtectiveWearIndex].Add((ElementNames)i, -1);
                }
            }
            phaseScores[ProtectiveWearIndex].Add(ElementNames.TotalTabScore, 0);


            // 1 - the header avatar and shielding which consists of the 3 placement elements.
            phaseScores[AvatarAndShieldingIndex] = new Dictionary<ElementNames, float>();
            phaseScores[AvatarAndShieldingIndex].Add(ElementNames.AvatarPlacement, 0);
            phaseScores[AvatarAndShieldingIndex].Add(ElementNames.TableShieldPlacement, 0);
            phaseScores[AvatarAndShieldingIndex].Add(ElementNames.CielingShieldPlacement, 0);
            phaseScores[AvatarAndShieldingIndex].Add(ElementNames.TotalTabScore, 0);

            // AddPhase takes 1-based numbers, so this fills tabs 2 to numOfPhases + 1 and leaves
            // no slot null.
            for (int i = 0; i < numOfPhases; i++)
            {
                AddPhase(i + 1);
            }

            PutDescs();
        }

        /// <summary>
        /// Creating the element descriptions.
        /// </summary>
        private void PutDescs() {
            elementDescs = new Dictionary<ElementNames, String>();
            // ProtectiveWear.
            for (int i = 0; i <= (int)ElementNames.Skirt; i++)
            {
                elementDescs.Add((ElementNames)i,((ElementNames)i).ToString());
            }

            // AvatarAndShielding.
            elementDescs.Add(ElementNames.AvatarPlacement, "Placing the avater correctly (out of 3 possible options)");
            elementDescs.Add(ElementNames.TableShieldPlacement, "Placing the table shield correctly (out of 3 possible options)");
            elementDescs.Add(ElementNames.CielingShieldPlacement, "Placing the cieling shield correctly (out of 3 possible options)");
            elementDescs.Add(ElementNames.TotalTabScore, "Total score");
        }

        /// <summary>
        /// Update the element score for a specific phase.
        /// </summary>
        /// <param name="g"> The gear that should be updated.</param>
        /// <param name="score">The new score for the certino gear.</param>
        public void UpdateGear(ElementNames g, int score)
        {
            // Dictionary.Add throws when the key already exists, and the catch then overwrites it.
            // Every gear key is made by the constructor, so gear always takes the overwrite path.
            try
            {
                // If this is the first time entering, then add the element to the phase.
                phaseScores[ProtectiveWearIndex].Add(g, score);
            }
            catch
            {
                // If not, then update the phase element, in case of wrong answer.
                phaseScores[ProtectiveWearIndex][g] = score;
            }

            // Update the phase total score.
            phaseScores[ProtectiveWearIndex][ElementNames.TotalTabScore] = CalcTabScore(ProtectiveWearIndex);
            // The tab total must be refreshed first, because the game score reads each tab's
            // TotalTabScore.
            UpdateGameScore();
        }

        /// <summary>
        /// Update the element score for a specific phase.
        /// </summary>
        /// <param name="g"> The placement gear that should be updated.</param>
        /// <param name="score">The new score for the certin placement of gear.</param>
        public void UpdatePlacement(ElementNames g, int score)
        {
            // Same add-or-overwrite as UpdateGear. The three placement keys already exist, so they
            // are overwritten.
            try
            {
                // If this is the first time entering, then add the element to the phase.
                phaseScores[AvatarAndShieldingIndex].Add(g, score);
            }
            catch
            {
                // If not, then update the phase element, in case of wrong answer.
                phaseScores[AvatarAndShieldingIndex][g] = score;
            }

            // Update the phase total score.
            phaseScores[AvatarAndShieldingIndex][ElementNames.TotalTabScore] = CalcTabScore(AvatarAndShieldingIndex);
            UpdateGameScore();
        }

        /// <summary>
        /// Update the element score for a specific phase.
        /// </summary>
        /// <param name="g"> The object that should be updated.</param>
        /// <param name="score">The new score for the object.</param>
        public void UpdatePhaseInfo(ElementNames g, float score, int phaseNum)
        {
            // phaseNum is 1-based, so the tab is EndOfImplicitPhases + phaseNum.
            try
            {
                // If this is the first time entering, then add the element to the phase.
                phaseScores[EndOfImplicitPhases + phaseNum].Add(g, score);
            }
            catch
            {
                // If not, then update the phase element, in case of wrong answer.
                phaseScores[EndOfImplicitPhases + phaseNum][g] = score;
            }

            // Update the phase total score.
            phaseScores[EndOfImplicitPhases + phaseNum][ElementNames.TotalTabScore] = CalcTabScore(EndOfImplicitPhases + phaseNum);
            UpdateGameScore();
        }

        /// <summary>
        /// Calculates the total score for a given tab.
        /// </summary>
        /// <param name="tabIndex">The tab to calculate.</param>
        /// <returns>The score.</returns>
        private float CalcTabScore(int tabIndex)
        {
            // Sums every non-negative element except the total itself, so gear marked -1 never
            // counts.
            float totalScore = 0;
            foreach (KeyValuePair<ElementNames,float> s in phaseScores[tabIndex])
            {
                // update totalscore.
                if (s.Key != ElementNames.TotalTabScore && s.Value >= 0)
                {
                    totalScore += s.Value;
                }
            }

            // Casting the totalScore, because we have some rounding problems.
            if(totalScore > 99)
            {
                // Values over 99 become 100: nine phase elements at 12 give 108, shown as 100.
                // Exactly 99, as from three placements at 33, stays 99.
                totalScore = 100;
            }
            return totalScore;
        }

        private void UpdateGameScore()
        {
            float totalScore = 0;
            foreach (Dictionary<ElementNames, float> tab in phaseScores)
            {
                try
                {
                    // Dividing each tab total by the tab count makes the sum an average: totals of
                    // 100, 99, 100 and 50 give 87.25. The empty catch skips a tab that cannot be
                    // read, but that tab still counts in the divisor.
                    totalScore += tab[ElementNames.TotalTabScore] / phaseScores.Length;
                } catch (Exception) { }
            }
            if(totalScore > 99)
            {
                totalScore = 100;
            }
            TotalGameScore = totalScore;
        }

        public void AddPhase(int phaseNum)
        {
            // Replaces the whole dictionary, so calling this again for an existing phase clears
            // its scores.
            phaseScores[EndOfImplicitPhases + phaseNum] = new Dictionary<ElementNames, float>();
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.CommPrompts, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.Quality, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.SID, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.BedHeight, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.Collimation, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.Zoom, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.Roadmap, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.RAO, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.Caud, 0);
            phaseScores[EndOfImplicitPhases + phaseNum].Add(ElementNames.TotalTabScore, 0);
        }

        /// <summary>
        /// Counts tabs, including the two header tabs: 3 phases return 5.
        /// </summary>
        public int GetNumOfTabs()
        {
            return phaseScores.Length;
        }


        /// <summary>
        ///  Gets the description for the element id.
        /// </summary>
        /// <param name="phaseNum">The phase for the key.</param>
        /// <param name="element">The Element's ID.</param>
        /// <returns>The description.</returns>
        public string GetElementDesc(int phaseNum, ElementNames element)
        {
            // If we are in the headers return the description.
            if (phaseNum < Score.EndOfImplicitPhases+1)
            {
                // Tabs 0 and 1 are the headers. Asking here for a phase element such as SID throws
                // KeyNotFoundException.
                return this.elementDescs[element];
            } else
            {
                // if not, find the scenario's expected answer description.
                GameData gameinfo = GameData.GetInstance();
                // Turns the tab index into a 0-based phase index: tab 2 reads correctPhaseInfo[0].
                phaseNum -= 2; // skip headers
                PhaseInfoForScoring ph = gameinfo.correctPhaseInfo[phaseNum];

                // Correctly label the communication prompt(s).
                String str;
                switch (element)
                {
                    case ElementNames.CommPrompts:
                        {
                            str = "Communication prompts: ";
                            // A null prompt list means the phase expects no prompt. Each expected
                            // prompt is quoted and followed by a space.
                            if (ph.correctPrompt == null)
                            {
                                str += "None";
                            }
                            else
                            {
                                foreach (String s in ph.correctPrompt)
                                {
                                    str += "'" + s + "' ";
                                }
                            }

                            
                            break;
                        }
                    case ElementNames.Quality:
                        {
                            if (ph.correctQuality == UserInfo.Quality.Low)
                            {
                                str = "Select low-quality mode";
                            }
                            else
                            {
                                str = "Select high-quality mode";
                            }
                            break;
                        }
                    case ElementNames.SID:
                        {
                            if (ph.correctSID == UserInfo.SIDPos.Low)
                            {
                                str = "SID low";
                            }
                            else
                            {
                                str = "SID high";
                            }
                            break;
                        }
                    case ElementNames.BedHeight:
                        {
                            // Only an expected bed value of exactly 100 reads as high. Every other
                            // value is described as low.
                            if (ph.correctBed == 100)
                            {
                                str = "Table high";
                            }
                            else
                            {
                                str = "Table low";
                            }
                            break;
                        }
                    case ElementNames.Collimation:
                        {
                            str = "Collimation image " + ph.correctCollimation + "%";
                            break;
                        }
                    case ElementNames.Zoom:
                        {
                            // Zero means no zoom. Any other value is described as zoom.
                            if (ph.correctZoom == 0)
                            {
                                str = "No Zoom";
                            }
                            else
                            {
                                str = "Zoom";
                            }
                            break;
                        }
                    case ElementNames.Roadmap:
                        {
                            if (ph.shouldDoRoadmap)
                            {
                                str = "RM";
                            }
                            else
                            {
                                str = "No RM";
                            }
                            break;
                        }
                    case ElementNames.RAO:
                        {
                            // Negative values are LAO and are shown without the sign, so -30 gives
                            // "LAO 30". Zero gives "LAO/RAO 0".
                            if (ph.correctRAO < 0)
                            {
                                str = "LAO " + (-1 * ph.correctRAO);
                            }
                            else if (ph.correctRAO > 0)
                            {
                                str = "RAO " + ph.correctRAO;
                            }
                            else
                            {
                                str = "LAO/RAO " + ph.correctRAO;
                            }
                            break;
                        }
                    case ElementNames.Caud:
                        {
                            // Negative values are CRAN, so -20 gives "CRAN 20". Zero gives
                            // "CRAN/CAUD 0".
                            if (ph.correctCaud < 0)
                            {
                                str = "CRAN " + (-1 * ph.correctCaud);
                            } else if (ph.correctCaud > 0)
                            {
                                str = "CAUD " + ph.correctCaud;
                            }
                            else
                            {
                                str = "CRAN/CAUD " + ph.correctCaud;
                            }
                            break;
                        }
                    case ElementNames.TotalTabScore:
                        {
                            str = "Total score";
                            break;
                        }

                    default:
                        // Elements with no description in a phase tab, such as gear or placement,
                        // give an empty string.
                        return "";
                }
                return str;
            }


        }

        /// <summary>
        /// If str has capitalized letter
        /// add space before it in for scoring elements.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string AddSpaces(string str)
        {
            // Walks from the end so an inserted space does not shift characters still to be
            // checked. It stops before index 0, so no leading space is added. "LeadApron" becomes
            // "Lead Apron", while "SID" becomes "S I D".
            for (int i = str.Length-1; i > 0; i--)
            {
                if (str[i] >= 'A' && str[i] <= 'Z')
                {
                    str = str.Substring(0, i) + " " + str.Substring(i);
                }
            }
            return str;
        }

    }
}
