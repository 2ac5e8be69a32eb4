/*
 * Maps each ScreenVariant to display data through three static lookup tables: a menu title, an
 * instruction and exercise file-name pair, and a bundled HTML file name. The extension methods
 * index these tables directly, so a variant missing from a table throws KeyNotFoundException.
 * HomeScreen, MoreInfo and Shop appear only in the title table.
 */
using System;
using System.Collections.Generic;
using Emotion_Equalizer.Droid;

namespace Emotion_Equalizer
{
	public static class ScreenVariantExtension
	{
		#region Private Static Properties

		/// <summary>
		/// The text of the MoreInfo entry includes the spacing and a &gt; marker exactly as it is
		/// shown in the menu.
		/// </summary>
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

		/// <summary>
		/// Item1 holds the instructions file and Item2 holds the exercise file for each of the five
		/// exercise screens.
		/// </summary>
		private static readonly IDictionary<ScreenVariant, Tuple<string,string>> FILE_NAME_PAIRS = new Dictionary<ScreenVariant, Tuple<string, string>>
		{
			{ScreenVariant.Introduction, new Tuple<string, string>(Constants.FileNames.INTRODUCTION_INSTRUCTIONS,Constants.FileNames.INTRODUCTION_EXERCISE) }, 
			{ScreenVariant.SafePlace, new Tuple<string, string>(Constants.FileNames.SAFE_PLACE_INSTRUCTIONS,Constants.FileNames.SAFE_PLACE_EXERCISE) }, 
			{ScreenVariant.VerbalAndWritten, new Tuple<string, string>(Constants.FileNames.VERBAL_WRITTEN_INSTRUCTIONS,Constants.FileNames.VERBAL_WRITTEN_EXERCISE) }, 
			{ScreenVariant.SoundsAndPhysicalMovement, new Tuple<string, string>(Constants.FileNames.SOUNDS_PHYSICAL_MOVEMENT_INSTRUCTIONS,Constants.FileNames.SOUNDS_PHYSICAL_MOVEMENT_EXERCISE) }, 
			{ScreenVariant.NoticeAllowWelcome, new Tuple<string, string>(Constants.FileNames.NOTICE_ALLOW_WELCOME_INSTRUCTIONS,Constants.FileNames.NOTICE_ALLOW_WELCOME_EXERCISE) }
		};

		/// <summary>
		/// These names are not derived from the variant name; SoundsAndPhysicalMovement, for
		/// instance, has no Instructions suffix.
		/// </summary>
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

		/// <summary>
		/// Calling this for HomeScreen, MoreInfo or Shop throws, because they have no file pair.
		/// </summary>
		public static Tuple<string,string> GetFileNamesTuple(this ScreenVariant variant) => FILE_NAME_PAIRS[variant];

		public static string ToLocalHtmlName(this ScreenVariant variant) => LOCAL_HTML_NAMES[variant];

		#endregion
	}
}
