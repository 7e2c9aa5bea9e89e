using System;

namespace Assets.Scripts
{
    /// <summary>
    /// The phase in play: its expected answers from GameData, and the prompts used in it so far.
    /// </summary>
    public class PhaseInfo
    {
        private PhaseInfoForScoring correct;
        private int promptsUsed;

        /// <param name="phaseNum">The 1-based phase.</param>
        public PhaseInfo(int phaseNum)
        {
            correct = GameData.GetInstance().correctPhaseInfo[phaseNum - 1];
        }

        public void addPrompt() { promptsUsed++; }

        public int getPromptsUsedCount() { return promptsUsed; }

        public int getNumberOfCorrectPrompts() { return correct.correctPrompt == null ? 0 : correct.correctPrompt.Length; }

        /// <summary>
        /// The expected prompt for the prompt being scored: the one at (prompts used - 1), the first
        /// while none is used.
        /// </summary>
        /// <returns>The prompt, or null when the phase expects none or no more.</returns>
        public String getNextCorrectPrompt()
        {
            int index = Math.Max(promptsUsed - 1, 0);
            return index < getNumberOfCorrectPrompts() ? correct.correctPrompt[index] : null;
        }

        public int getCorrectRAO() { return correct.correctRAO; }

        public int getCorrectCaud() { return correct.correctCaud; }

        public UserInfo.SIDPos getCorrectSID() { return correct.correctSID; }

        public int getCorrectBed() { return correct.correctBed; }

        public int getCorrectZoom() { return correct.correctZoom; }

        public int getCorrectCollimation() { return correct.correctCollimation; }

        public UserInfo.Quality getCorrectQuality() { return correct.correctQuality; }

        public bool ShouldDoRoadmap() { return correct.shouldDoRoadmap; }
    }
}
