using System;
using System.Collections.Generic;
using Emotion_Equalizer.Droid;

namespace Emotion_Equalizer
{
	public static class ScreenVariantExtension
	{
		#region Private Static Properties

		private static readonly IDictionary<ScreenVariant, string> MENU_ITEM_NAMES = new Dictionary<ScreenVariant, string>
		{
			{ ScreenVariant.HomeScreen, "Home Screen" },
			{ ScreenVariant.Introduction, "Introduction" },
			{ ScreenVariant.SafePlace, "Safe Place" },
			{ ScreenVariant.VerbalAndWritten, "Verbal and Written" },
			{ ScreenVariant.SoundsAndPhysicalMovement, "Sounds and Physical Movement" },
			{ ScreenVariant.NoticeAllowWelcome, "Notice - Allow - Welcome" },
			{ ScreenVariant.MoreInfo, "More  >" },
            { ScreenVariant.Shop, "Purchase" }
		};

		private static readonly IDictionary<ScreenVariant, Tuple<string,string>> FILE_NAME_PAIRS = new Dictionary<ScreenVariant, Tuple<string, string>>
		{
			{ScreenVariant.Introduction, new Tuple<string, string>("IntroductionInstructions.mp3","IntroductionExercise.mp3") }, 
			{ScreenVariant.SafePlace, new Tuple<string, string>("SafePlaceInstructions.mp3","SafePlaceExercise.mp3") }, 
			{ScreenVariant.VerbalAndWritten, new Tuple<string, string>("VerbalMentalInstructions.mp3","VerbalMentalExercise.mp3") }, 
			{ScreenVariant.SoundsAndPhysicalMovement, new Tuple<string, string>("SoundsPhysicalMovementInstructions.mp3","SoundsPhysicalMovementExercise.mp3") }, 
			{ScreenVariant.NoticeAllowWelcome, new Tuple<string, string>("NoticeAllowWelcomeInstructions.mp3","NoticeAllowWelcomeExercise.mp3") }
		};

		private static readonly IDictionary<ScreenVariant,string> LOCAL_HTML_NAMES = new Dictionary<ScreenVariant, string>
		{
			{ScreenVariant.Introduction, "IntroductionInstructions.html"},
			{ScreenVariant.SafePlace, "SafePlaceInstructions.html"},
			{ScreenVariant.VerbalAndWritten, "VerbalAndWrittenInstructions.html" },
			{ScreenVariant.SoundsAndPhysicalMovement, "SoundsAndPhysicalMovement.html" },
			{ScreenVariant.NoticeAllowWelcome, "NoticeAllowWelcomeInstructions.html"}
		};

		#endregion

		#region Public Extension Methods

		public static string ToTitle(this ScreenVariant variant) => MENU_ITEM_NAMES[variant];

		public static Tuple<string,string> GetFileNamesTuple(this ScreenVariant variant) => FILE_NAME_PAIRS[variant];

		public static string ToLocalHtmlName(this ScreenVariant variant) => LOCAL_HTML_NAMES[variant];

		#endregion
	}
}
