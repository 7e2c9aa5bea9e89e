namespace Assets.Scripts
{
    /// <summary>
    /// A phase's expected answers, as the scenario gives them.
    /// </summary>
    public class PhaseInfoForScoring
    {
        /// <summary>The prompts' texts; null when the phase expects none.</summary>
        public string[] correctPrompt;
        public UserInfo.Quality correctQuality;
        public UserInfo.SIDPos correctSID;
        /// <summary>100 is a high table.</summary>
        public int correctBed;
        /// <summary>The percent of the image left open.</summary>
        public int correctCollimation;
        /// <summary>0 is no zoom.</summary>
        public int correctZoom;
        public bool shouldDoRoadmap;
        /// <summary>Positive for RAO, negative for LAO.</summary>
        public int correctRAO;
        /// <summary>Positive for CAUD, negative for CRAN.</summary>
        public int correctCaud;
    }
}
