using Assets.Scripts;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Singleton that holds the trainee's choices for the session and feeds them into a Score. It
    /// reads GameData when built, so GameData must be ready before the first getInstance call.
    /// </summary>
    public class UserInfo
    {
        public enum UserAvatar { Nurse, Techinician, Surgeon };

        /// <summary>
        /// The numeric values must match the first sixteen members of Score.ElementNames, because
        /// DoneGear casts one to the other.
        /// </summary>
        public enum UserGear
        {
            LeadApron, // 0
            ThyroidShield, // 1
            ProtectEyewear, // 2
            PersonalDosimeter, // 3
            ProtectGloves, // 4
            ProtectCap, // 5
            GonadShield, // 6
            RubberGloves, // 7
            GasMask, // 8
            Helmet, // 9
            Boots, // 10
            BigDosimeter, // 11
            HazmatSuit, // 12
            CookingApron, // 13
            SunGlasses, // 14
            Skirt // 15
        };

        public enum Quality { High, Low };
        public enum SIDPos { High, Low };

        private UserAvatar userAvatar;

        // This holds the set of gear that the user has taken.
        private HashSet<UserGear> userGear;

        private int tableShieldLoc;
        private int ceilingShieldLoc;
        private int avatarPosition;
        /// <summary>
        /// 1-based, matching the phase numbering that Score expects.
        /// </summary>
        private int phaseNum;

        private PhaseInfo currentPhase;
        private bool isMale;

        // Machine control
        public MachineControl machine;
        // XRay table control
        public BedControl bed;


        private static UserInfo instance;
        private Score userScore;

        private int numOfPhases;
        private int numOfCorrectGear;
        private const int numOfPhaseElements = 8;
        private const int numberOfPlacingElements = 3;

        /// <summary>
        /// This is a singelton class we inilaize it at start.
        /// </summary>
        private UserInfo()
        {
            // Setting the phase number
            phaseNum = 1;

            // No shield is placed yet.
            tableShieldLoc = -1;
            ceilingShieldLoc = -1;

            // Setting the phase info
            currentPhase = new PhaseInfo(phaseNum);

            // Scoring variables
            numOfPhases = GameData.GetInstance().correctPhaseInfo.Length;
            numOfCorrectGear = GameData.GetInstance().correctGear.Length;
            
            // Resetting the user's gear.
            userGear = new HashSet<UserGear>();

            // Setting the correct gear to int[]
            int[] correctGear = new int[numOfCorrectGear];
            // Score takes gear as ints, so the correct gear values are copied into an int array.
            for(int i = 0; i < numOfCorrectGear; i++)
            {
                correctGear[i] = (int) GameData.GetInstance().correctGear[i];
            }
            
            // Create the empty Score
            userScore  = new Score(numOfPhases, correctGear);
        }

        /// <summary>
        ///  Total phases in the X-Ray session.
        /// </summary>
        /// <returns>Total number of phases.</returns>
        public int getNumOfPhases()
        {
            // Phases only. Score.GetNumOfTabs also counts the two header tabs.
            return numOfPhases;
        }

        public void setMachine(GameObject machineObject)
        {
            if (machineObject == null)
            {
                // When null is passed, an object named "Machine" must exist in the scene. Find
                // returns null otherwise, and GetComponent then fails.
                GameObject machineGameObject = GameObject.Find("Machine");
                machine = machineGameObject.GetComponent<MachineControl>();
            }
            else
            {
                machine = machineObject.GetComponent<MachineControl>();
            }
            // The machine is set up with the ranges from GameData, whichever object was used.
            machine.init(GameData.GetInstance().possibleRAO, GameData.GetInstance().possibleCaud, GameData.GetInstance().possibleSID);
        }

        public void setBed(GameObject bedObject)
        {
            if (bedObject != null)
                bed = bedObject.GetComponent<BedControl>();
            else
            {
                // When null is passed, the bed is looked up by the name "BedTop", which must
                // exist.
                GameObject bedGameObject = GameObject.Find("BedTop");
                bed = bedGameObject.GetComponent<BedControl>();
            }
        }

        /// <summary>
        /// Checks if the user has that piece of gear.
        /// </summary>
        /// <param name="gear"> gear to check.</param>
        /// <returns>True if the user has, false otherwise.</returns>
        public Boolean hasGear(UserGear gear)
        {

            // Walks the copy of the set returned by getGear.
            List<UserGear>.Enumerator gears = this.getGear().GetEnumerator();
            while(gears.MoveNext()) {
                if(gears.Current.Equals(gear)) {
                    return true;
                }

            }
            return false;
        }

        // When a roadmap is started this function is called
        // it keeps track of which roadmap corresponds to it.
        internal void IncRoadmaps()
        {
            // Only phases that need a roadmap change the score here. The first roadmap gives 12,
            // and each later one halves it: 12, 6, 3, 1.5.
            if (currentPhase.ShouldDoRoadmap())
            {
                if (userScore.getRoadmapScore(phaseNum) == 0)
                {
                    userScore.UpdatePhaseInfo(Score.ElementNames.Roadmap, 12, phaseNum);
                }
                else
                {
                    userScore.UpdatePhaseInfo(Score.ElementNames.Roadmap, userScore.getRoadmapScore(phaseNum)*0.5f, phaseNum);
                }
            }
        }

        /// <summary>
        /// Called when the user clicked on done.
        /// </summary>
        internal void DoneGear()
        {
            UserInfo.UserGear[] correctGear = GameData.GetInstance().correctGear;
            foreach (UserInfo.UserGear g in this.userGear)
            {
                if (correctGear.Contains(g))
                {
                    // Uses integer division, so with 3 correct items each is worth 33, for 99 in
                    // total. Wrong gear is not scored. With no correct gear, Contains is never
                    // true, so the division is never reached. Correct gear dropped after an
                    // earlier Done keeps its score, because only gear still held is visited.
                    userScore.UpdateGear((Score.ElementNames)g, 100 / numOfCorrectGear);
                }
            }
        }


        internal void UpdateGear(UserInfo.UserGear g, bool value)
        {
            if (value)
            {
                // The set ignores a duplicate add, and removing gear that is not held does
                // nothing.
                this.userGear.Add(g);
            }
            else
            {
                this.userGear.Remove(g);
            }
        }

        /// <summary>
        /// Used for getting the userInfo object we wish to create.
        /// </summary>
        /// <returns>The first instance of the user object.</returns>
        public static UserInfo getInstance()
        {
            // Created on first use. reset replaces the instance.
            if (instance == null)
            {
                instance = new UserInfo();
            }
            return instance;
        }

        /// <summary>
        /// Scores the ending phase from the current machine, bed and view state, then moves on to
        /// the next phase. Each of the nine phase elements is worth 12.
        /// </summary>
        public void endPhase()
        {
            // update the score in the appropriate element.
            float score;

            // RAO/LAO answer
            score = (findRAO() == currentPhase.getCorrectRAO()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.RAO, score, phaseNum);
            // CRAN/CAUD answer
            score = (findCaud() == currentPhase.getCorrectCaud()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.Caud, score, phaseNum);
            // Find SID answer
            score = (findSID() == currentPhase.getCorrectSID()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.SID, score, phaseNum);
            // Bed answer
            score = (getPhaseBedPos() == currentPhase.getCorrectBed()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.BedHeight, score, phaseNum);
            // zoom answer
            score = (findZoom() == currentPhase.getCorrectZoom()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.Zoom, score, phaseNum);
            // Correct collimation
            score = (findCollimation() == currentPhase.getCorrectCollimation()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.Collimation, score, phaseNum);
            // quality answer
            score = (findQuality() == currentPhase.getCorrectQuality()) ? 12 : 0;
            userScore.UpdatePhaseInfo(Score.ElementNames.Quality, score, phaseNum);

            // Correct comminucation prompts.
            if (currentPhase.getPromptsUsedCount() == 0  && currentPhase.getNextCorrectPrompt() == null)
            {
                // Full marks here only when no prompt was used and none was expected. Otherwise
                // the value set by updatePrompts stands.
                userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 12, phaseNum);

            }

            // if we need to do roadmap, do not update,
            // otherwise update in case there was no roadmap
            if (!currentPhase.ShouldDoRoadmap() && userScore.getRoadmapScore(phaseNum) == 0)
            {
                // A phase that needs no roadmap earns 12 if nothing was scored yet. A required
                // roadmap is scored only by IncRoadmaps.
                userScore.UpdatePhaseInfo(Score.ElementNames.Roadmap, 12, phaseNum);
            }

            // incrementing the phase
            phaseNum++;

            // In case of we finished  the last phase, don't make a new phase.
            if (phaseNum > numOfPhases)
            {
                // After the last phase, phaseNum stays at numOfPhases + 1 and currentPhase keeps
                // the last phase.
                return;
            }

            // making the next phase corresponding to the index.
            currentPhase = new PhaseInfo(phaseNum);
        }
        /// <summary>
        /// Finds quality which is high/low.
        /// </summary>
        /// <returns> account the quality according to  multipler.</returns>
        private Quality findQuality() { return (Pixelator.GetQuality() != 1f) ? Quality.Low : Quality.High; }

        /// <summary>
        /// Remebers in the app which avatar the user chose.
        /// </summary>
        /// <param name="a"></param>
        public void setAvatar(UserAvatar a) { this.userAvatar = a; }
        
        public UserAvatar getAvatar() { return userAvatar; }

        /// <summary>
        /// Maps the plate position to High or Low through GameData.
        /// </summary>
        public SIDPos findSID() { return GameData.GetInstance().getSID(this.machine.GetPlatePosition()); }


        /// <summary>
        /// A close-enough placement earns 33. Three correct placements total 99, which CalcTabScore
        /// leaves at 99.
        /// </summary>
        public void updateAvatarLocation(Vector3 location)
        {
            avatarPosition = GameData.GetInstance().getAvatarLocation(location);
            // update score
            userScore.UpdatePlacement(Score.ElementNames.AvatarPlacement, GameData.closeEnough(location, GameData.GetInstance().getCorrectAvatarPlacement()) ? 33 : 0);
        }

        public void updateTableShieldLoc(Vector3 loc) {
            tableShieldLoc = GameData.GetInstance().getTableShieldLocation(loc);
            // update score
            userScore.UpdatePlacement(Score.ElementNames.TableShieldPlacement, (GameData.closeEnough(loc, GameData.GetInstance().getCorrectTableShieldPlacement())) ? 33 : 0);
        }

        public void updateCeilingShieldLoc(Vector3 loc)
        {
            ceilingShieldLoc = GameData.GetInstance().getCeilingShieldLocation(loc);
            // update score
            userScore.UpdatePlacement(Score.ElementNames.CielingShieldPlacement, GameData.closeEnough(loc, GameData.GetInstance().getCorrectCeilingShieldPlacement()) ? 33 : 0);
        }

        public int getAvatarLocation() { return avatarPosition; }

        public int getTableShieldLocation() { return tableShieldLoc; }

        public int getCeilingShieldLocation() { return ceilingShieldLoc; }

        /// <summary>
        /// A positive caudal angle is returned. Otherwise the cranial reading is returned as the
        /// machine gives it.
        /// </summary>
        public int findCaud() { return (machine.getCaud() > 0) ? machine.getCaud() : machine.getCran(); }

        /// <summary>
        /// Same rule for RAO and LAO.
        /// </summary>
        public int findRAO() { return (machine.getRAO() > 0) ? machine.getRAO() : machine.getLAO(); }

        public void reset()
        {
            // The new instance has no machine or bed, so setMachine and setBed must be called
            // again after a reset.
            instance = new UserInfo();
        }

        public int findZoom() {
            // Converted to an int to compare with the expected zoom, where 0 means no zoom.
            return Convert.ToInt32(Fluoroscopy.GetZoom());
        }

        public void updateGender(Boolean male) {
            this.isMale = male;
        }

        public bool getGender()
        {
            return this.isMale;
        }

        /// <summary>
        /// A getter for the set of user gear.
        /// </summary>
        /// <returns>The gears of the user.</returns>
        public List<UserGear> getGear() { return new List<UserGear>(this.userGear); }

        public int findCollimation()
        {
            return (int)Fluoroscopy.GetXCollimation();
        }

        /// <summary>
        /// Adds a prompt to the user's history.
        /// </summary>
        /// <param name="prompt">The prompt</param>
        public void updatePrompts(String prompt)
        {
            // addPrompt runs first, so the count read below includes this prompt.
            currentPhase.addPrompt();
            String currPrompt = currentPhase.getNextCorrectPrompt();

            // This includes the case of no more prompts
            if (currPrompt == null)
            {
                // No expected prompt is left, so any prompt here drops the phase's prompt score to
                // 0.
                userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 0, phaseNum);
                return;
            }

            int numOfPromptsUsed = currentPhase.getPromptsUsedCount();

            if (equalPrompts(currPrompt, prompt)) {

                // The full 12 only when the number used equals the number of correct prompts.
                if (numOfPromptsUsed == currentPhase.getNumberOfCorrectPrompts())
                {
                    // If the user only used the correct prompts.
                    userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 12, phaseNum);
                    return;
                }
                // Otherwise the 12 points are split with integer division: 2 prompts give 6, 3
                // give 4, and 4 or more give 0.
                if(numOfPromptsUsed >= 4)
                {
                    // If we have too many prompts.
                    userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 0, phaseNum);
                } else
                {
                    // Split the score between the prompts, so when the user finishes all his/hers prompts (correct and wrong), he/she 
                    // will get a fair score.
                    userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 12/numOfPromptsUsed, phaseNum);
                }
            }
            else
            {
                // A wrong prompt gives 12 / count while fewer than 3 are used, so 12 for the first
                // and 6 for the second. From the third on it gives 0.
                if(numOfPromptsUsed >= 3)
                {
                    // If we have too many prompts.
                    // we can only have 2 correct prompt in certin phases
                    userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 0, phaseNum);
                    return;
                }
                // Split the score between the prompts, so when the user finishes all his/hers prompts (correct and wrong), he/she 
                // will get a fair score.
                userScore.UpdatePhaseInfo(Score.ElementNames.CommPrompts, 12 / numOfPromptsUsed, phaseNum);
            }
        }

        /// <summary>
        /// Checks if the 2 prompts are equal (Except "Please step back c.c. " prompt which are accepted if the 
        /// user typed in "please step back".)
        /// </summary>
        /// <param name="currPrompt">The prompt of the gameData.</param>
        /// <param name="prompt">The user's prompt.</param>
        /// <returns></returns>
        private bool equalPrompts(String currPrompt, String prompt)
        {
            // Needs an exact, case-sensitive match, except for three prompt families that match on
            // their opening words only, so any ending is accepted.
            return currPrompt.Equals(prompt) || 
                (currPrompt.StartsWith("Please step back") && prompt.StartsWith("Please step back")) || 
                (currPrompt.StartsWith("Please shut down") && prompt.StartsWith("Please shut down")) || 
                (currPrompt.StartsWith("Is everyone") && prompt.StartsWith("Is everyone"));
        }

        /// <summary>
        /// Turns the SIDPos back into a number through GameData.
        /// </summary>
        public int getPhaseSID() { return GameData.GetInstance().getSID(findSID()); }

        public void clearGear() { userGear.Clear(); }

        /// <summary>
        /// Finds out what RAO the user set.
        /// </summary>
        /// <returns>The RAO (-Num for LAO)</returns>
        public int getPhaseRAO() { return findRAO(); }

        public int getPhaseCaud() { return findCaud(); }

        public int getPhaseBedPos() {
            // Without a bed, 0 is returned, which matches only an expected bed value of 0.
            if (bed == null)
                return 0;

            return bed.GetBedPosition();
        }

        public List<Tuple<UserAvatar,String>> getStaff()
        {
            return GameData.GetInstance().getStaff();
        }

        public int getTotalStaff() { return GameData.GetInstance().getStaff().Count; }

        /// <summary>
        /// Getter for the current phase number.
        /// </summary>
        /// <returns>The Phase's number.</returns>
        public int getPhase() { return phaseNum; }

        public Score GetScore()
        {
            return userScore;
        }

    }
}
