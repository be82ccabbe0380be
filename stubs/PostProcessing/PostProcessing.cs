// Stand-in for Post Processing Stack v1 (UnityEngine.PostProcessing): the behaviour, profile and the vignette / colour grading models hold their settings; nothing is drawn.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public VignetteModel vignette = new VignetteModel();
		public ColorGradingModel colorGrading = new ColorGradingModel();
	}

	public abstract class PostProcessingModel
	{
		public bool enabled { get; set; }
	}

	public class VignetteModel : PostProcessingModel
	{
		public struct Settings
		{
			public Vector2 center;
			public float intensity;

			public static Settings defaultSettings { get { return new Settings { center = new Vector2(0.5f, 0.5f), intensity = 0.45f }; } }
		}

		public Settings settings { get; set; } = Settings.defaultSettings;
	}

	public class ColorGradingModel : PostProcessingModel
	{
		public struct TonemappingSettings
		{
			public float neutralBlackOut;
		}

		public struct Settings
		{
			public TonemappingSettings tonemapping;
		}

		public Settings settings { get; set; }
	}
}
