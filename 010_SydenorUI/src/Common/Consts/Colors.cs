/*
 * Defines the app's colour palette as static members that return UnityEngine.Color values. At the
 * top level are loose base colours and their alpha variants. Design3 holds a nested token set, and
 * Workouts holds a separate set. Top-level entries are expression-bodied or getter properties, so
 * every read builds a new struct. Design3 and Workouts entries are mutable static fields, filled
 * once when their class is first touched. Many Design3 tokens are assigned from other tokens,
 * which copies the struct value at that moment instead of linking the two. WithAlpha is the shared
 * helper behind the Workouts alpha variants and the Design3 gradient arrays.
 */
using UnityEngine;


namespace Sydenor.UI.Common.Consts
{
    /// <summary>
    /// The class is static, which is what lets it host the WithAlpha extension. The nested classes
    /// call WithAlpha without a prefix because they sit inside this class.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// Returns a copy of color with only the alpha replaced. Color is a struct, so the caller's
        /// value is untouched. Alpha is stored as given, with no clamping here. For example,
        /// WithAlpha(White, 0.4f) yields (1, 1, 1, 0.4).
        /// </summary>
        public static Color WithAlpha(this Color color, float alpha)
        {
            var retVal = color;
            retVal.a = alpha;
            return retVal;
        }

        #region base colors

        // Special Colors
        public static Color Clear => Color.clear;

        // Dark Colors with transparency
        public static Color Black => new Color(0,0,0);
        
        /// <summary>
        /// The BlackNN getters copy the opaque base, which Unity's three-argument Color constructor
        /// gives an alpha of 1, and then overwrite alpha with NN percent. For example, Black90 is
        /// (0, 0, 0, 0.9). Each read returns a new value, so a caller may change it without
        /// affecting anyone else.
        /// </summary>
        public static Color Black90
        {
            get
            {
                Color black90 = Black;
                black90.a = 0.9f;
                return black90;
            }
        }

        public static Color Black50
        {
            get
            {
                Color black50 = Black;
                black50.a = 0.5f;
                return black50;

            }
        }
        
        public static Color Black40
        {
            get
            {
                Color black = Black;
                black.a = 0.4f;
                return black;
            }
        }
        
		public static Color Black80
		{
			get
			{
				Color black = Black;
				black.a = 0.8f;
				return black;
			}
		}
        
        public static Color Black70
        {
            get
            {
                Color black = Black;
                black.a = 0.7f;
                return black;
            }
        }
        
        public static Color Black64 {
            get
            {
                Color black = Black;
                black.a = 0.64f;
                return black;
            }
        }
        
        public static Color Black25
        {
            get
            {
                Color black = Black;
                black.a = 0.25f;
                return black;
            }
        }

        public static Color Black8
        {
            get
            {
                Color black = Black;
                black.a = 0.08f;
                return black;
            }
        }

        /// <summary>
        /// Gives the same result as the getter pattern above, written through WithAlpha: (0, 0, 0,
        /// 0).
        /// </summary>
        public static Color Black0 => WithAlpha(Black, 0);

        /// <summary>
        /// Holds the same opaque (0, 0, 0, 1) value as Black. RealBlack88 and RealBlack72 set their
        /// alpha on this base.
        /// </summary>
        public static Color RealBlack => new Color(0f, 0f, 0f);

        public static Color RealBlack88
        {
            get
            {
                Color realBlack = RealBlack;
                realBlack.a = 0.88f;
                return realBlack;
            }
        }
        
        public static Color RealBlack72
        {
            get
            {
                Color realBlack = RealBlack;
                realBlack.a = 0.72f;
                return realBlack;
            }
        }

        // White Colors with transparency
        public static Color White => new Color(1,1,1);

        /// <summary>
        /// The White variants follow the same copy-then-set pattern on opaque (1, 1, 1). So White80
        /// reads (1, 1, 1, 0.8), and White0 is fully transparent white.
        /// </summary>
        public static Color White80
        {
            get
            {
                Color white80 = White;
                white80.a = 0.8f;
                return white80;
            }
        }
        
        public static Color White70
        {
            get
            {
                Color white70 = White;
                white70.a = 0.7f;
                return white70;
            }
        }
        
        public static Color White60
        {
	        get
	        {
		        Color white60 = White;
		        white60.a = 0.6f;
		        return white60;
	        }
        }

        public static Color White40
        {
            get
            {
                Color white40 = White;
                white40.a = 0.4f;
                return white40;
            }
        }
        
        public static Color White50
        {
	        get
	        {
		        Color white50 = White;
		        white50.a = 0.5f;
		        return white50;
	        }
        }
        
        public static Color White25
        {
	        get
	        {
		        Color white25 = White;
		        white25.a = 0.25f;
		        return white25;
	        }
        }
                
        public static Color White20
        {
            get
            {
                Color white20 = White;
                white20.a = 0.2f;
                return white20;
            }
        }
        
        public static Color White15
        {
            get
            {
                Color white15 = White;
                white15.a = 0.15f;
                return white15;
            }
        }

        public static Color White10
        {
            get
            {
                Color white10 = White;
                white10.a = 0.1f;
                return white10;
            }
        }
        
        public static Color White8
        {
            get
            {
                Color white8 = White;
                white8.a = 0.08f;
                return white8;
            }
        }

        public static Color White5
        {
            get
            {
                Color white5 = White;
                white5.a = 0.05f;
                return white5;

            }
        }

        public static Color White0
        {
            get
            {
                Color white0 = White;
                white0.a = 0;
                return white0;
            }
        }

        // Gray Colors with transparency
        public static Color Gray => new Color(0.6f, 0.6f, 0.6f);

        /// <summary>
        /// Keeps Gray's 0.6 channels and sets alpha to 0.33. DarkGray33 below does the same on
        /// DarkGray.
        /// </summary>
        public static Color Gray33
        {
            get
            {
                Color gray33 = Gray;
                gray33.a = 0.33f;
                return gray33;
            }
        }
        public static Color LightGray => new Color(0.8f, 0.8f, 0.8f);
        
        public static Color DarkGray => new Color(0.23f, 0.24f, 0.25f);
        
        public static Color VirtualPartnersBackgroundGray => new Color(0.188f, 0.196f, 0.196f);

        public static Color DarkGray33
        {
            get
            {
                Color darkGray33 = DarkGray;
                darkGray33.a = 0.33f;
                return darkGray33;
            }
        }

        // Colored
        public static Color Orange => new Color(0.89f, 0.36f, 0.18f);
        public static Color DarkOrange => new Color(0.65f, 0.21f, 0.08f);
        public static Color Green => new Color(0.36f, 0.78f, 0.17f);
        
        /// <summary>
        /// Green at half alpha: (0.36, 0.78, 0.17, 0.5).
        /// </summary>
        public static Color Green50
        {
	        get
	        {
		        Color green70 = Green;
		        green70.a = 0.5f;
		        return green70;
	        }
        }        
        public static Color Blue => new Color(0.21f, 0.66f, 0.86f);
        public static Color Blue50
        {
            get
            {
                Color blue50 = Blue;
                blue50.a = 0.5f;
                return blue50;
            }
		}
        /// <summary>
        /// Unlike the other numbered members, this is a separate opaque colour, not Blue with a
        /// lowered alpha.
        /// </summary>
        public static Color Blue25 => new Color(0.16f, 0.52f, 0.67f);

        public static Color Yellow => new Color(0.98f, 0.81f, 0.02f);
        public static Color Yellow70
        {
            get
            {
                Color yellow = Yellow;
                yellow.a = 0.7f;
                return yellow;
            }
        }
        
        public static Color Yellow8
        {
			get 
			{
				Color yellow8 = Yellow;
				yellow8.a = 0.08f;
				return yellow8;
			}
		}

		
        // Purple
        public static Color Purple => new Color(0.549f, 0.18f, 0.894f);
        
        //brown
        public static Color Brown => new Color(0.5686f, 0.4745f, 0.18f);

        //dark green
        public static Color DarkGreen => new Color(0.2f, 0.5647f, 0.48f);

        //red
        public static Color Red => new Color(0.9294f, 0.1372549f, 0.1372549f);
        

        public static Color DarkPurple => new Color(0.2196f, 0.145f, 0.372549f);

        // Pink
        public static Color Pink => new Color(0.89f, 0.18f, 0.38f);

        // Twitter
        public static Color Twitter => new Color(0.41f, 0.67f, 0.91f);
        
        
        //SkinColors
        
        public static Color SkinIvory => Backend.Utils.ColorUtils.FromHex("#F3E1D7");
        /// <summary>
        /// These skin tones, SkinIvory above included, are rebuilt from their hex strings by
        /// Backend.Utils.ColorUtils.FromHex on every read, because they are expression-bodied
        /// properties.
        /// </summary>
        public static Color SkinSand => Backend.Utils.ColorUtils.FromHex("#a6958d");
        public static Color SkinWarmBeige => Backend.Utils.ColorUtils.FromHex("#b9a8a0");
        public static Color SkinWarmPotato => Backend.Utils.ColorUtils.FromHex("#cdbbb2");
        public static Color SkinHoney => Backend.Utils.ColorUtils.FromHex("#e0cec5");
        public static Color SkinAlmond => Backend.Utils.ColorUtils.FromHex("#93827B");
        
        

        /// <summary>
        /// Filled once when Colors is initialised, so each element is a copy of the property's
        /// value at that time. The readonly modifier fixes only the array reference; entries can
        /// still be reassigned. Holds eleven colours, indexed 0 to 10, and this class does no
        /// wrapping of larger indices.
        /// </summary>
        public static readonly Color[] RiderColors =
        {
            Green,
            Orange,
            Yellow,
            DarkOrange,
            Gray,
            Pink,
            Purple,
            DarkPurple,
            DarkGreen,
            Brown,
            Red,
        };
        
        /// <summary>
        /// Holds six tones, taken once from the FromHex properties at type initialisation. They are
        /// in a different order from their declarations above: index 0 is SkinAlmond and index 5 is
        /// SkinIvory.
        /// </summary>
        public static readonly Color[] SkinColors = { SkinAlmond, SkinHoney, SkinWarmBeige, SkinWarmPotato, SkinSand, SkinIvory };
        
        

        #endregion
        
        
        
        /// <summary>
        /// A token palette whose members are public mutable static fields, set when each nested
        /// class is first accessed. Assigning one token from another copies the struct at that
        /// moment, so reassigning the source later leaves the copies unchanged. Color32 channels
        /// are bytes, converted to 0–1 floats by dividing by 255; for example, alpha 204 becomes
        /// 0.8.
        /// </summary>
        public static class Design3
        {
	        /// <summary>
	        /// Has the same opaque (17, 7, 40) channels as Background.Canvas and
	        /// DarkInkBlue.Default. Each is its own literal, so editing one does not update the
	        /// others.
	        /// </summary>
	        public static Color LoadingSkeleton1 = new Color32(17, 7, 40, 255);
	        public static Color LoadingSkeleton2 = new Color32(21, 8, 53, 255);
	        /// <summary>
	        /// The overlay pair fades one base from alpha 204/255 = 0.8 down to 0. The shadow pair
	        /// goes from 102/255 = 0.4 up to fully opaque.
	        /// </summary>
	        public static Color CollectionOverlay1 = new Color32(17, 7, 40, 204);
	        public static Color CollectionOverlay2 = new Color32(17, 7, 40, 0);
	        public static Color CollectionShadow1 = new Color32(53, 13, 118, 102);
	        public static Color CollectionShadow2 = new Color32(53, 13, 118, 255);
	        /// <summary>
	        /// Built when Design3 initialises, reading Difficulty.Easy at that point and fading it
	        /// from alpha 0.4 to 0. The Medium and Hard arrays follow the same two-stop pattern.
	        /// Changing Difficulty.Easy afterwards does not rebuild the array.
	        /// </summary>
	        public static Color[] WorkoutGradientEasyColors = 
	        {
		        WithAlpha(Colors.Design3.Difficulty.Easy, 0.4f),
		        WithAlpha(Colors.Design3.Difficulty.Easy, 0f)
	        };

	        public static Color[] WorkoutGradientMediumColors = 
	        {
		        WithAlpha(Colors.Design3.Difficulty.Medium, 0.4f),
		        WithAlpha(Colors.Design3.Difficulty.Medium, 0f)
	        };

	        public static Color[] WorkoutGradientHardColors = 
	        {
		        WithAlpha(Colors.Design3.Difficulty.Hard, 0.4f),
		        WithAlpha(Colors.Design3.Difficulty.Hard, 0f)
	        };
	        
	        /// <summary>
	        /// Alpha fades from 224/255 ≈ 0.88 to 0. SmallTileChallengeGradient sits at 127/255 ≈
	        /// 0.5.
	        /// </summary>
	        public static Color LargeTileGradient1 = new Color32(18, 8, 41, 224);
	        public static Color LargeTileGradient2 = new Color32(18, 8, 41, 0);
	        public static Color SmallTileChallengeGradient = new Color32(17, 7, 40, 127);
	        
	        /// <summary>
	        /// Easy, Medium and Hard carry the same channels as Semantic.Informative700, Accent700
	        /// and Negative700: (79, 170, 255), (252, 205, 0) and (209, 22, 56). They are written
	        /// as separate Color32 literals.
	        /// </summary>
	        public static class Difficulty
	        {
		        public static Color Easy = new Color32(79, 170, 255, 255);
		        public static Color Medium = new Color32(252, 205, 0, 255);
		        public static Color Hard = new Color32(209, 22, 56, 255);
	        }
	        
	        /// <summary>
	        /// Rest has the same channels as Border.Focus and NonContextual.JeansBlue.Default.
	        /// </summary>
	        public static class Link
	        {
		        public static Color Rest = new Color32(79, 170, 255, 255);
	        }
	        
	        /// <summary>
	        /// Six ramps of twelve steps each, 100 through 1200. Each value is produced by
	        /// Backend.Utils.ColorUtils.FromHex once, when Semantic is first accessed. Border reads
	        /// the 700 step of each ramp and Background the 500 step; Text, Icon, Toast and Button
	        /// pick steps between 500 and 900.
	        /// </summary>
	        public static class Semantic
	        {
		        public static Color Accent100 = Backend.Utils.ColorUtils.FromHex("#2b2300");
		        public static Color Accent200 = Backend.Utils.ColorUtils.FromHex("#3b3000");
		        public static Color Accent300 = Backend.Utils.ColorUtils.FromHex("#624f00");
		        public static Color Accent400 = Backend.Utils.ColorUtils.FromHex("#886f00");
		        public static Color Accent500 = Backend.Utils.ColorUtils.FromHex("#af8e00");
		        public static Color Accent600 = Backend.Utils.ColorUtils.FromHex("#d6ae00");
		        public static Color Accent700 = Backend.Utils.ColorUtils.FromHex("#fccd00");
		        public static Color Accent800 = Backend.Utils.ColorUtils.FromHex("#fcd527");
		        public static Color Accent900 = Backend.Utils.ColorUtils.FromHex("#fddc4e");
		        public static Color Accent1000 = Backend.Utils.ColorUtils.FromHex("#fde475");
		        public static Color Accent1100 = Backend.Utils.ColorUtils.FromHex("#feec9c");
		        public static Color Accent1200 = Backend.Utils.ColorUtils.FromHex("#fef3c4");
		        
		        public static Color Secondary100 = Backend.Utils.ColorUtils.FromHex("#0b0217");
		        public static Color Secondary200 = Backend.Utils.ColorUtils.FromHex("#120326");
		        public static Color Secondary300 = Backend.Utils.ColorUtils.FromHex("#25054d");
		        public static Color Secondary400 = Backend.Utils.ColorUtils.FromHex("#380874");
		        public static Color Secondary500 = Backend.Utils.ColorUtils.FromHex("#4a0b9a");
		        public static Color Secondary600 = Backend.Utils.ColorUtils.FromHex("#5d0dc1");
		        public static Color Secondary700 = Backend.Utils.ColorUtils.FromHex("#6f10e7");
		        public static Color Secondary800 = Backend.Utils.ColorUtils.FromHex("#8738eb");
		        public static Color Secondary900 = Backend.Utils.ColorUtils.FromHex("#9f60ef");
		        public static Color Secondary1000 = Backend.Utils.ColorUtils.FromHex("#b788f3");
		        public static Color Secondary1100 = Backend.Utils.ColorUtils.FromHex("#cfaff7");
		        public static Color Secondary1200 = Backend.Utils.ColorUtils.FromHex("#e7d7fb");
		        
		        public static Color Negative100 = Backend.Utils.ColorUtils.FromHex("#24040a");
		        public static Color Negative200 = Backend.Utils.ColorUtils.FromHex("#31050d");
		        public static Color Negative300 = Backend.Utils.ColorUtils.FromHex("#510916");
		        public static Color Negative400 = Backend.Utils.ColorUtils.FromHex("#710c1e");
		        public static Color Negative500 = Backend.Utils.ColorUtils.FromHex("#910f27");
		        public static Color Negative600 = Backend.Utils.ColorUtils.FromHex("#b1132f");
		        public static Color Negative700 = Backend.Utils.ColorUtils.FromHex("#d11638");
		        public static Color Negative800 = Backend.Utils.ColorUtils.FromHex("#d83a56");
		        public static Color Negative900 = Backend.Utils.ColorUtils.FromHex("#df5e75");
		        public static Color Negative1000 = Backend.Utils.ColorUtils.FromHex("#e68194");
		        public static Color Negative1100 = Backend.Utils.ColorUtils.FromHex("#eda5b2");
				public static Color Negative1200 = Backend.Utils.ColorUtils.FromHex("#f4c9d1");
				
				/// <summary>
				/// Several Warning steps share channels with other tokens: 200 with
				/// PlatinumGray.OnMuted, 400 with Icon.Muted, 500 with Text.Disabled, 600 with
				/// Text.Subtle and Icon.Inactive, 700 with PlatinumGray.Default, and 900 with
				/// Text.Muted.
				/// </summary>
				public static Color Warning100 = Backend.Utils.ColorUtils.FromHex("#19181D");
				public static Color Warning200 = Backend.Utils.ColorUtils.FromHex("#212027");
		        public static Color Warning300 = Backend.Utils.ColorUtils.FromHex("#373641");
		        public static Color Warning400 = Backend.Utils.ColorUtils.FromHex("#4D4B5A");
		        public static Color Warning500 = Backend.Utils.ColorUtils.FromHex("#636074");
		        public static Color Warning600 = Backend.Utils.ColorUtils.FromHex("#79768D");
		        public static Color Warning700 = Backend.Utils.ColorUtils.FromHex("#8F8BA7");
		        public static Color Warning800 = Backend.Utils.ColorUtils.FromHex("#A09DB4");
		        public static Color Warning900 = Backend.Utils.ColorUtils.FromHex("#B1AFC2");
		        public static Color Warning1000 = Backend.Utils.ColorUtils.FromHex("#C3C0CF");
		        public static Color Warning1100 = Backend.Utils.ColorUtils.FromHex("#D4D2DD");
		        public static Color Warning1200 = Backend.Utils.ColorUtils.FromHex("#E2E1E9");
            
		        /// <summary>
		        /// Steps 200, 700, 900, 1000 and 1200 equal Eucalyptus OnMuted, Default, Muted,
		        /// Subtle and Surface, held there as Color32 literals.
		        /// </summary>
		        public static Color Positive100 = Backend.Utils.ColorUtils.FromHex("#09241b");
		        public static Color Positive200 = Backend.Utils.ColorUtils.FromHex("#0c3124");
		        public static Color Positive300 = Backend.Utils.ColorUtils.FromHex("#14523c");
		        public static Color Positive400 = Backend.Utils.ColorUtils.FromHex("#1c7254");
		        public static Color Positive500 = Backend.Utils.ColorUtils.FromHex("#24936c");
		        public static Color Positive600 = Backend.Utils.ColorUtils.FromHex("#2cb484");
		        public static Color Positive700 = Backend.Utils.ColorUtils.FromHex("#34d49c");
		        public static Color Positive800 = Backend.Utils.ColorUtils.FromHex("#53dbab");
		        public static Color Positive900 = Backend.Utils.ColorUtils.FromHex("#72e1ba");
		        public static Color Positive1000 = Backend.Utils.ColorUtils.FromHex("#91e8ca");
		        public static Color Positive1100 = Backend.Utils.ColorUtils.FromHex("#b0eed9");
		        public static Color Positive1200 = Backend.Utils.ColorUtils.FromHex("#d0f5e8");
            
		        /// <summary>
		        /// Informative700 equals Difficulty.Easy, Link.Rest, Border.Focus and
		        /// JeansBlue.Default.
		        /// </summary>
		        public static Color Informative100 = Backend.Utils.ColorUtils.FromHex("#0e1d2c");
		        public static Color Informative200 = Backend.Utils.ColorUtils.FromHex("#12283b");
		        public static Color Informative300 = Backend.Utils.ColorUtils.FromHex("#1f4263");
		        public static Color Informative400 = Backend.Utils.ColorUtils.FromHex("#2b5c8a");
		        public static Color Informative500 = Backend.Utils.ColorUtils.FromHex("#3776b1");
		        public static Color Informative600 = Backend.Utils.ColorUtils.FromHex("#4390d8");
		        public static Color Informative700 = Backend.Utils.ColorUtils.FromHex("#4faaff");
		        public static Color Informative800 = Backend.Utils.ColorUtils.FromHex("#6ab7ff");
		        public static Color Informative900 = Backend.Utils.ColorUtils.FromHex("#85c4ff");
		        public static Color Informative1000 = Backend.Utils.ColorUtils.FromHex("#a0d1ff");
		        public static Color Informative1100 = Backend.Utils.ColorUtils.FromHex("#bbdeff");
		        public static Color Informative1200 = Backend.Utils.ColorUtils.FromHex("#d6ebff");
            }

	        /// <summary>
	        /// Focus, Default and Subtle are literals; the six semantic entries copy the 700 step
	        /// when Border initialises. Default and Subtle are white at alpha 43/255 ≈ 0.17 and
	        /// 20/255 ≈ 0.08.
	        /// </summary>
	        public static class Border
	        {
		        public static Color Focus = new Color32(79, 170, 255, 255);
		        public static Color Default = new Color32(255, 255, 255, 43);
		        public static Color Subtle = new Color32(255, 255, 255, 20);
		        public static Color Accent = Semantic.Accent700;
		        public static Color Secondary = Semantic.Secondary700;
		        public static Color Informative = Semantic.Informative700;
		        public static Color Positive = Semantic.Positive700;
		        public static Color Warning = Semantic.Warning700;
		        public static Color Negative = Semantic.Negative700;
	        }
	        
	        /// <summary>
	        /// The semantic entries take the 500 step; the rest are literals. Overlay,
	        /// OverlayDialog and Notice put alpha of 184/255 ≈ 0.72, 245/255 ≈ 0.96 and 62/255 ≈
	        /// 0.24 on the Canvas channels.
	        /// </summary>
	        public static class Background
	        {
		        public static Color Accent = Semantic.Accent500;
		        public static Color Secondary = Semantic.Secondary500;
		        public static Color Informative = Semantic.Informative500;
		        public static Color Positive = Semantic.Positive500;
		        public static Color Warning = Semantic.Warning500;
		        public static Color Negative = Semantic.Negative500;
		        public static Color Canvas = new Color32(17, 7, 40, 255);
		        public static Color Inset = new Color32(73, 31, 173, 255);
		        public static Color Default = new Color32(24, 10, 58, 255);
		        public static Color Subtle = new Color32(49, 21, 115, 255);
		        public static Color Overlay = new Color32(17, 7, 40, 184);
		        public static Color OverlayDialog = new Color32(17, 7, 40, 245);
		        public static Color Notice = new Color32(17, 7, 40, 62);
	        }

	        /// <summary>
	        /// Default copies Colors.White once, at initialisation. Subtle, Disabled and Muted
	        /// repeat Semantic Warning600, Warning500 and Warning900 as literals.
	        /// </summary>
	        public static class Text
	        {
		        public static Color Default = White;
		        public static Color Accent = Semantic.Accent700;
		        public static Color OnColor = new Color32(17, 7, 40, 255);
		        public static Color Warning = Semantic.Warning600;
		        public static Color Subtle = new Color32(121, 118, 141, 255);
		        public static Color Informative = Semantic.Informative700;
		        public static Color Negative = Semantic.Negative800;
		        public static Color Positive = Semantic.Positive700;
		        public static Color Disabled = new Color32(99, 96, 116, 255);
		        public static Color Muted = new Color32(177, 175, 194, 255);
	        }
	        
	        /// <summary>
	        /// BackgroundOn has the same channels as ElectricViolet.Default. Reading
	        /// NonContextual.PlatinumGray.Subtle runs that class's initialisation first, so
	        /// HandleOff gets the assigned value, not a default.
	        /// </summary>
	        public static class Toggle
	        {
		        public static Color BackgroundOn = new Color32(200, 44, 245, 255);
		        public static Color BackgroundOff = Background.Canvas;
		        public static Color HandleOn = Color.white;
		        public static Color HandleOff = NonContextual.PlatinumGray.Subtle;
	        }
	        
	        /// <summary>
	        /// The semantic entries use the same steps as Text. Muted, OnColor and Inactive repeat
	        /// Warning400, the Canvas channels and Warning600 as literals.
	        /// </summary>
	        public static class Icon
	        {
		        public static Color Warning = Semantic.Warning600;
		        public static Color Informative = Semantic.Informative700;
		        public static Color Negative = Semantic.Negative800;
		        public static Color Positive = Semantic.Positive700;
		        public static Color Active = Color.white;
		        public static Color Muted = new Color32(77, 75, 90, 255);
		        public static Color OnColor = new Color32(17, 7, 40, 255);
		        public static Color Inactive = new Color32(121, 118, 141, 255);
	        }

            /// <summary>
            /// Named families with literal values, independent of Semantic, though several equal
            /// Semantic steps. For example, JonquilYellow's Subtle, OnMuted, Surface, Muted and
            /// Default match Accent100, 200, 300, 500 and 700.
            /// </summary>
            public static class NonContextual
	        {
		        public static class JonquilYellow
		        {
			        public static Color OnMuted = new Color32(59, 48, 0, 255);
			        public static Color Default = new Color32(252, 205, 0, 255);
			        public static Color Muted = new Color32(175, 142, 0, 255);
			        public static Color Subtle = new Color32(43, 35, 0, 255);
			        public static Color Surface = new Color32(98, 79, 0, 255);
		        }
		        
		        public static class ElectricIndigo
		        {
			        public static Color OnMuted = new Color32(18, 3, 38, 255);
			        public static Color Default = new Color32(112, 15, 232, 255);
			        public static Color Muted = new Color32(159, 96, 239, 255);
			        public static Color Subtle = new Color32(37, 5, 77, 255);
			        public static Color Surface = new Color32(231, 215, 251, 255);
		        }
			    
		        public static class DeepIndigo
		        {
			        public static Color Default = new Color32(54, 13, 117, 255);
			        public static Color Dark = new Color32(21, 5, 46, 255);
		        }
		        
		        public static class CrimsonRed
		        {
			        public static Color OnMuted = new Color32(49, 5, 13, 255);
			        public static Color Default = new Color32(209, 22, 56, 255);
			        public static Color Muted = new Color32(223, 94, 117, 255);
			        public static Color Subtle = new Color32(230, 129, 148, 255);
			        public static Color Surface = new Color32(244, 201, 209, 255);
		        }
		        
		        public static class ElectricViolet
		        {
			        public static Color OnMuted = new Color32(47, 10, 57, 255);
			        public static Color Default = new Color32(200, 44, 245, 255);
			        public static Color Muted = new Color32(217, 109, 248, 255);
			        public static Color Subtle = new Color32(225, 141, 250, 255);
			        public static Color Surface = new Color32(242, 206, 253, 255);
					/// <summary>
					/// Indicator appears only in this family.
					/// </summary>
					public static Color Indicator = new Color32(169, 37, 208, 255);
		        }
		        
		        public static class JeansBlue
		        {
			        public static Color OnMuted = new Color32(18, 40, 59, 255);
			        public static Color Default = new Color32(79, 170, 255, 255);
			        public static Color Muted = new Color32(106, 183, 255, 255);
			        public static Color Subtle = new Color32(160, 209, 255, 255);
			        public static Color Surface = new Color32(214, 235, 255, 255);
		        }
				
		        /// <summary>
		        /// The same opaque (17, 7, 40) used by Background.Canvas, Text.OnColor,
		        /// Icon.OnColor and the Accent button text.
		        /// </summary>
		        public static class DarkInkBlue
		        {
			        public static Color Default = new Color32(17, 7, 40, 255);
		        }
				
		        public static class Eucalyptus
		        {
			        public static Color OnMuted = new Color32(12, 49, 36, 255);
			        public static Color Default = new Color32(52, 212, 156, 255);
			        public static Color Muted = new Color32(114, 225, 186, 255);
			        public static Color Subtle = new Color32(145, 232, 202, 255);
			        public static Color Surface = new Color32(208, 245, 232, 255);
		        }
				
		        /// <summary>
		        /// Inside NonContextual this nested Orange hides Colors.Orange, so code there must
		        /// write Colors.Orange to reach the base property. Here OnMuted is the lightest
		        /// entry and Surface the darkest, the reverse of JeansBlue and Eucalyptus.
		        /// </summary>
		        public static class Orange
		        {
			        public static Color OnMuted = new Color32(252, 224, 203, 255);
			        public static Color Default = new Color32(246, 141, 64, 255);
			        public static Color Muted = new Color32(169, 83, 21, 255);
			        public static Color Subtle = new Color32(57, 28, 7, 255);
			        public static Color Surface = new Color32(42, 21, 5, 255);
		        }
		        
		        /// <summary>
		        /// PlatinumGray repeats Semantic Warning steps 200, 700, 900, 1000 and 1200 as
		        /// OnMuted, Default, Muted, Subtle and Surface.
		        /// </summary>
		        public static class PlatinumGray
		        {
			        public static Color OnMuted = new Color32(33, 32, 39, 255);
			        public static Color Default = new Color32(143, 139, 167, 255);
			        public static Color Muted = new Color32(177, 175, 194, 255);
			        public static Color Subtle = new Color32(195, 192, 207, 255);
			        public static Color Surface = new Color32(226, 225, 233, 255);
		        }
	        }
	        
	        /// <summary>
	        /// Toast tokens copy the same Semantic steps as Design3.Text and Design3.Icon. Inside
	        /// Toast, the names Icon and Text refer to these nested classes, not to Design3's.
	        /// </summary>
	        public static class Toast
	        {
		        public static class Icon
		        {
			        public static Color Active = Color.white;
			        public static Color Warning = Semantic.Warning600;
		            public static Color Informative = Semantic.Informative700;
		            public static Color Positive = Semantic.Positive700;
		            public static Color Negative = Semantic.Negative800;
		        }

		        public static class Text
		        {
			        public static Color Default = White;
			        public static Color Warning = Semantic.Warning600;
			        public static Color Informative = Semantic.Informative700;
			        public static Color Positive = Semantic.Positive700;
			        public static Color Negative = Semantic.Negative800;
		        }
	        }
	        
	        /// <summary>
	        /// Each button variant splits into Text, Icon and Background; Tertiary and Destructive
	        /// add Border. Background and Border carry Rest, Hover and Active states.
	        /// </summary>
	        public static class Button
	        {
		        /// <summary>
		        /// Text and Icon defaults repeat the Canvas channels, and Inactive repeats
		        /// Warning600. The backgrounds step up the Accent ramp, 700, 800 and 900, from Rest
		        /// to Active.
		        /// </summary>
		        public static class Accent
		        {
			        public static class Text
			        {
				        public static Color Default = new Color32(17, 7, 40, 255);
				        public static Color Inactive = new Color32(121, 118, 141, 255);
			        }

			        public static class Icon
			        {
				        public static Color Default = new Color32(17, 7, 40, 255);
				        public static Color Inactive = new Color32(121, 118, 141, 255);
			        }
			        
			        public static class Background
			        {
				        public static Color Rest = Semantic.Accent700;
				        public static Color Hover = Semantic.Accent800;
				        public static Color Active = Semantic.Accent900;
			        }
		        }

		        /// <summary>
		        /// Secondary steps through its own ramp the same way, with white text and icons.
		        /// </summary>
		        public static class Secondary
		        {
			        public static class Text
			        {
				        public static Color Default = White;
			        }

			        public static class Icon
			        {
				        public static Color Default = White;
			        }
			        
			        public static class Background
			        {
				        public static Color Rest = Semantic.Secondary700;
				        public static Color Hover = Semantic.Secondary800;
				        public static Color Active = Semantic.Secondary900;
			        }
		        }
				
		        public static class Tertiary
		        {
			        public static class Text
			        {
				        public static Color Default = White;
			        }
			        
			        public static class Icon
			        {
				        public static Color Default = White;
				        /// <summary>
				        /// Qualified with Design3 because inside Tertiary an unqualified Icon names
				        /// Tertiary.Icon. That would make this field read itself and get its
				        /// default (0, 0, 0, 0).
				        /// </summary>
				        public static Color Inactive = Design3.Icon.Inactive;
			        }
			        
			        public static class Border
			        {
				        public static Color Rest = Semantic.Secondary700;
				        public static Color Hover = Semantic.Secondary800;
				        public static Color Active = Semantic.Secondary900;
			        }
			        
			        /// <summary>
			        /// Rest is fully transparent. Hover and Active put the Canvas channels at alpha
			        /// 51/255 = 0.2 and 77/255 ≈ 0.3.
			        /// </summary>
			        public static class Background
			        {
				        public static Color Rest = Clear;
				        public static Color Hover = new Color32(17, 7, 40, 51);
				        public static Color Active = new Color32(17, 7, 40, 77);
			        }
		        }
		        
		        public static class Destructive
		        {
			        public static class Text
			        {
				        /// <summary>
				        /// The Design3 prefix is needed here and on Icon below, because Text or
				        /// Icon alone would resolve to Destructive's own nested class.
				        /// </summary>
				        public static Color Default = Design3.Text.Default;
			        }

			        public static class Icon
			        {
				        public static Color Default = Design3.Icon.Active;
				        public static Color Inactive = Design3.Icon.Inactive;
			        }
			        
			        public static class Border
			        {
				        /// <summary>
				        /// For both Border and Background, Rest and Active share CrimsonRed.Default
				        /// and only Hover differs.
				        /// </summary>
				        public static Color Rest = NonContextual.CrimsonRed.Default;
				        public static Color Hover = NonContextual.CrimsonRed.Subtle;
				        public static Color Active = NonContextual.CrimsonRed.Default;
			        }
			        
			        public static class Background
			        {
				        public static Color Rest = NonContextual.CrimsonRed.Default;
				        public static Color Hover = NonContextual.CrimsonRed.Subtle;
				        public static Color Active = NonContextual.CrimsonRed.Default;
			        }
		        }
	        }
        }
        
        #region Workouts

        /// <summary>
        /// A separate palette whose Black and White fields hide Colors.Black and Colors.White
        /// inside this class, so each WithAlpha call below uses those fields. The alpha properties
        /// are recomputed on every read. Names such as Black40 and White80 also hide the top-level
        /// members of the same name, and hold the same values.
        /// </summary>
        public static class Workouts
        {
	        public static Color White24 => WithAlpha(White, 0.24f);
	        public static Color Black0 => WithAlpha(Black, 0);
	        public static Color Black40 => WithAlpha(Black, 0.4f);
	        public static Color White40 => WithAlpha(White, 0.4f);
	        public static Color Black48 => WithAlpha(Black, 0.48f);

	        public static Color White56 => WithAlpha(White, 0.56f);

	        public static Color White64 => WithAlpha(White, 0.64f);
	        
	        public static Color White80 => WithAlpha(White, 0.8f);
	        public static Color Black72 => WithAlpha(Black, 0.72f);
	        public static Color Black80 => WithAlpha(Black, 0.8f);
	        public static Color Black16 => WithAlpha(Black, 0.16f);
	        public static Color White16 => WithAlpha(White, 0.16f);
	        public static Color White8 => WithAlpha(White, 0.08f);
	        public static Color White0 => WithAlpha(White, 0);

	        /// <summary>
	        /// Chooses a label colour for position t on the power gradient. A t of 0.42 or more
	        /// gives White; anything lower, including negatives and NaN, gives Black. For example,
	        /// t = 0.5 returns White and t = 0.33 returns Black.
	        /// </summary>
	        public static Color GetPowerGradientFontColor(float t)
	        {
		        var borderLocation = 0.42f;
		        return t >= borderLocation ? White : Black;
	        }

	        public static Color Background = new Color32(20, 20, 22, 255);
	        public static Color TopBarBackground = new Color32(4, 14, 26, 255);
	        /// <summary>
	        /// Unity's three-argument constructor makes alpha 1. Because Black and White are
	        /// fields, reassigning either changes every alpha property above on its next read.
	        /// </summary>
	        public static Color Black = new Color(0, 0, 0);
	        public static Color Surface = new Color32(35, 38, 47, 255);
	        public static Color White = new Color(1, 1, 1);
	        public static Color Light = new Color32(217, 217, 217, 255);
	        public static Color IndicationRed = new Color32(236, 45, 57, 255);
	        public static Color Malachite = new Color32(113, 230, 101, 255);
	        public static Color JuneBud = new Color32(183, 218, 51, 255);
	        public static Color Jonquil = new Color32(252, 205, 0, 255);
	        public static Color Pumpkin = new Color32(244, 120, 30, 255);
	        public static Color ImperialRed = new Color32(236, 34, 59, 255);
	        public static Color VioletCrayola = new Color32(146, 48, 131, 255);
	        public static Color PersianBlue = new Color32(56, 61, 202, 255);

	        /// <summary>
	        /// Built once, at Workouts initialisation, from the five fields above. Static
	        /// initialisers run in text order, so those fields must stay declared earlier: a field
	        /// placed after this array would still hold (0, 0, 0, 0) when copied.
	        /// </summary>
	        public static Color[] PowerGradient =
	        {
		        Malachite,
		        JuneBud,
		        Jonquil,
		        Pumpkin,
		        ImperialRed
	        };

	        /// <summary>
	        /// Five ascending stops from 0 to 1, one per PowerGradient colour. The 0.42 threshold
	        /// in GetPowerGradientFontColor falls between the 0.33 and 0.5 stops.
	        /// </summary>
	        public static float[] PowerGradientLocations =
	        {
		        0f, 0.17f, 0.33f, 0.5f, 1f
	        };
        }
        
        #endregion
    }
}
