#pragma warning disable 1591

namespace DORVIREN.MINDAMating.Android {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
			
			public const int behindOffset = 2130771971;
			
			public const int behindScrollScale = 2130771973;
			
			public const int behindWidth = 2130771972;
			
			public const int fadeDegree = 2130771979;
			
			public const int fadeEnabled = 2130771978;
			
			public const int mode = 2130771968;
			
			public const int selectorDrawable = 2130771981;
			
			public const int selectorEnabled = 2130771980;
			
			public const int shadowDrawable = 2130771976;
			
			public const int shadowWidth = 2130771977;
			
			public const int touchModeAbove = 2130771974;
			
			public const int touchModeBehind = 2130771975;
			
			public const int viewAbove = 2130771969;
			
			public const int viewBehind = 2130771970;
		}
		
		public class Boolean {
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
			
			public const int ga_reportUncaughtExceptions = 2131099648;
		}
		
		public class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
			
			public const int bodyTextColor = 2131165198;
			
			public const int c2 = 2131165199;
			
			public const int error = 2131165200;
			
			public const int grey = 2131165201;
			
			public const int hintTextColor = 2131165202;
			
			public const int minda_blue = 2131165186;
			
			public const int minda_bluegrey = 2131165196;
			
			public const int minda_darkblue = 2131165184;
			
			public const int minda_darkblue_disabled = 2131165185;
			
			public const int minda_darkgrey = 2131165192;
			
			public const int minda_grey = 2131165191;
			
			public const int minda_lightblue = 2131165187;
			
			public const int minda_lightgrey = 2131165195;
			
			public const int minda_lightorange = 2131165189;
			
			public const int minda_menugrey = 2131165193;
			
			public const int minda_orange = 2131165188;
			
			public const int minda_red = 2131165190;
			
			public const int minda_understatedgrey = 2131165194;
			
			public const int minda_white = 2131165197;
		}
		
		public class Drawable {
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
			
			public const int animate_rotate = 2130837504;
			
			public const int animated_loading_icon_dark = 2130837505;
			
			public const int animated_loading_icon_light = 2130837506;
			
			public const int bullet = 2130837507;
			
			public const int button = 2130837508;
			
			public const int button_menu = 2130837509;
			
			public const int button_orange_background = 2130837510;
			
			public const int button_red_background = 2130837511;
			
			public const int button_sync = 2130837512;
			
			public const int button_template = 2130837513;
			
			public const int circle = 2130837514;
			
			public const int clean_app_icon = 2130837515;
			
			public const int clean_app_icon_small = 2130837516;
			
			public const int clean_app_iconn = 2130837517;
			
			public const int clean_minda_logo = 2130837518;
			
			public const int edittext = 2130837519;
			
			public const int homebutton_textcolor = 2130837520;
			
			public const int homescreenbutton = 2130837521;
			
			public const int ic_action_expand = 2130837522;
			
			public const int ic_action_new = 2130837523;
			
			public const int ic_action_next_item = 2130837524;
			
			public const int ic_discard = 2130837525;
			
			public const int ic_launcher = 2130837526;
			
			public const int Icon = 2130837527;
			
			public const int info = 2130837528;
			
			public const int listitem_background = 2130837529;
			
			public const int listitem_textcolor = 2130837530;
			
			public const int lookup_icon = 2130837531;
			
			public const int menubutton_bars = 2130837532;
			
			public const int menuitem_background = 2130837533;
			
			public const int menuitem_badge_grey = 2130837534;
			
			public const int menuitem_badge_lightgrey = 2130837535;
			
			public const int menuitem_textcolour = 2130837536;
			
			public const int minda_logo = 2130837537;
			
			public const int mobie128x128 = 2130837550;
			
			public const int radiobutton_tab = 2130837538;
			
			public const int radiobutton_tab_textcolor = 2130837539;
			
			public const int rotation = 2130837551;
			
			public const int rounded_corners = 2130837540;
			
			public const int segmented_button = 2130837541;
			
			public const int segmented_button_textcolor = 2130837542;
			
			public const int splash = 2130837543;
			
			public const int square_corners = 2130837544;
			
			public const int static_loading_icon_dark = 2130837545;
			
			public const int static_loading_icon_light = 2130837546;
			
			public const int sync = 2130837547;
			
			public const int tab_colour_selector = 2130837548;
			
			public const int tab_text_colour = 2130837549;
		}
		
		public class Id {
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
			
			public const int AcceptButton = 2131034199;
			
			public const int AccountName = 2131034188;
			
			public const int AddAnotherCow = 2131034144;
			
			public const int AddedAnimals = 2131034145;
			
			public const int BackButton = 2131034200;
			
			public const int BannerText = 2131034166;
			
			public const int BatchCode = 2131034183;
			
			public const int BirthIDLayout = 2131034140;
			
			public const int BirthIDPrefix = 2131034141;
			
			public const int BirthIDSequence = 2131034143;
			
			public const int BirthIDYear = 2131034142;
			
			public const int BullBirthID = 2131034126;
			
			public const int BullBirthIDRow = 2131034125;
			
			public const int BullCode = 2131034122;
			
			public const int BullCodeRow = 2131034121;
			
			public const int BullName = 2131034181;
			
			public const int Circle = 2131034168;
			
			public const int ClickableArea = 2131034179;
			
			public const int CowName = 2131034180;
			
			public const int CowNumber = 2131034139;
			
			public const int DataListView = 2131034203;
			
			public const int Date = 2131034118;
			
			public const int DateHeader = 2131034178;
			
			public const int DoneButton = 2131034202;
			
			public const int Environment = 2131034195;
			
			public const int EventDate = 2131034177;
			
			public const int EventType = 2131034182;
			
			public const int Expand = 2131034184;
			
			public const int ExpandedRecentEvents = 2131034136;
			
			public const int FindAnimal = 2131034127;
			
			public const int FindAnimalLayoutRoot = 2131034138;
			
			public const int FindByBirthID = 2131034148;
			
			public const int FindByTag = 2131034147;
			
			public const int GoOnlineButton = 2131034156;
			
			public const int HeatButton = 2131034169;
			
			public const int HelpText = 2131034155;
			
			public const int HelpTitle = 2131034154;
			
			public const int HerdCustomerName = 2131034159;
			
			public const int HerdLayoutRoot = 2131034157;
			
			public const int HerdList = 2131034161;
			
			public const int HerdName = 2131034158;
			
			public const int ItemHeader = 2131034137;
			
			public const int ItemTitle = 2131034130;
			
			public const int LayoutRoot = 2131034160;
			
			public const int ListItemLayoutRoot = 2131034129;
			
			public const int ListItemTitle = 2131034134;
			
			public const int LoadingLayoutRoot = 2131034173;
			
			public const int LoadingText = 2131034174;
			
			public const int LookupIcon = 2131034150;
			
			public const int MatingButton = 2131034170;
			
			public const int MatingsLayoutRoot = 2131034167;
			
			public const int MenuHerdLayoutRoot = 2131034175;
			
			public const int NextButton = 2131034201;
			
			public const int NoItemsMessage = 2131034162;
			
			public const int Options = 2131034186;
			
			public const int Password = 2131034193;
			
			public const int Product = 2131034120;
			
			public const int ProductRow = 2131034119;
			
			public const int RecentBatches = 2131034131;
			
			public const int RecentBatchesList = 2131034132;
			
			public const int RecentBulls = 2131034151;
			
			public const int RecentBullsList = 2131034152;
			
			public const int RecentMatingsList = 2131034172;
			
			public const int RecordBullsForNaturalMatings = 2131034190;
			
			public const int RegisterOnlineButton = 2131034196;
			
			public const int Remove = 2131034149;
			
			public const int RemoveFavourite = 2131034135;
			
			public const int RemoveMating = 2131034128;
			
			public const int SemenBatch = 2131034124;
			
			public const int SemenBatchNumber = 2131034133;
			
			public const int SemenBatchRow = 2131034123;
			
			public const int SideMenuLayoutRoot = 2131034187;
			
			public const int SignInButton = 2131034194;
			
			public const int SignInError = 2131034204;
			
			public const int SignOut = 2131034189;
			
			public const int SyncButton = 2131034165;
			
			public const int TermsAndConditionsText = 2131034198;
			
			public const int Title = 2131034164;
			
			public const int UnsentEventsCount = 2131034176;
			
			public const int UnsentEventsLabel = 2131034171;
			
			public const int UpButton = 2131034153;
			
			public const int UploadInProgress = 2131034185;
			
			public const int Username = 2131034192;
			
			public const int Version = 2131034191;
			
			public const int Warning = 2131034117;
			
			public const int add_another = 2131034205;
			
			public const int added_cow_list = 2131034206;
			
			public const int backButton = 2131034207;
			
			public const int back_button = 2131034208;
			
			public const int batchSummary = 2131034209;
			
			public const int birth_id_cow_number_edittext = 2131034210;
			
			public const int birth_id_cow_ulin_edittext = 2131034211;
			
			public const int birth_id_panel = 2131034212;
			
			public const int birth_id_year_edittext = 2131034213;
			
			public const int btnBack = 2131034214;
			
			public const int btnNext = 2131034215;
			
			public const int btn_heat = 2131034216;
			
			public const int btn_mating = 2131034217;
			
			public const int btn_menu = 2131034218;
			
			public const int bullBirthIdText = 2131034219;
			
			public const int bullCodeText = 2131034220;
			
			public const int checkBoxRecordBulls = 2131034221;
			
			public const int cowSummary = 2131034222;
			
			public const int cowText = 2131034223;
			
			public const int datePicker1 = 2131034224;
			
			public const int dateText = 2131034225;
			
			public const int doneButton = 2131034226;
			
			public const int editTextFirstEntId = 2131034227;
			
			public const int editTextSecondEntId = 2131034228;
			
			public const int editTextThirdEntId = 2131034229;
			
			public const int eventTypeSummary = 2131034230;
			
			public const int find_animal_main_content = 2131034231;
			
			public const int find_parameters = 2131034232;
			
			public const int fullscreen = 2131034115;
			
			public const int herd_listView = 2131034233;
			
			public const int lblTopBanner = 2131034234;
			
			public const int left = 2131034112;
			
			public const int linearLayout1 = 2131034163;
			
			public const int linearLayout2 = 2131034235;
			
			public const int linearLayout3 = 2131034236;
			
			public const int listFavouriteSemenBatch = 2131034237;
			
			public const int listView1 = 2131034238;
			
			public const int listview_recent_events = 2131034239;
			
			public const int loading = 2131034240;
			
			public const int loadingLayoutRoot = 2131034241;
			
			public const int loading_text = 2131034242;
			
			public const int margin = 2131034114;
			
			public const int menu_herd_items = 2131034243;
			
			public const int menu_item_status = 2131034244;
			
			public const int menu_sign_out = 2131034245;
			
			public const int messageTextView = 2131034246;
			
			public const int navigation_title = 2131034247;
			
			public const int next_button = 2131034248;
			
			public const int nexttButton = 2131034249;
			
			public const int noHerdsAvailableTextView = 2131034250;
			
			public const int notification_description = 2131034251;
			
			public const int notification_view = 2131034252;
			
			public const int productText = 2131034253;
			
			public const int radioGroup = 2131034254;
			
			public const int radioGroup1 = 2131034146;
			
			public const int recent_events_message = 2131034255;
			
			public const int registration_number_edittext = 2131034256;
			
			public const int removeEventButton = 2131034257;
			
			public const int right = 2131034113;
			
			public const int selectBullCodeLayout = 2131034258;
			
			public const int selectDateLayout = 2131034259;
			
			public const int selectSemenBatchLayout = 2131034260;
			
			public const int selectTypeLayout = 2131034261;
			
			public const int selected_view = 2131034116;
			
			public const int semenBatchText = 2131034262;
			
			public const int semenBatchTextBox = 2131034263;
			
			public const int sireSummary = 2131034264;
			
			public const int slidingmenumain = 2131034197;
			
			public const int sync = 2131034265;
			
			public const int titleText = 2131034266;
			
			public const int toggle_birth_id_view_radio_button = 2131034267;
			
			public const int toggle_view_radio_button = 2131034268;
			
			public const int txt_app_version = 2131034269;
			
			public const int upButton = 2131034270;
			
			public const int user_display_name = 2131034271;
			
			public const int warningsText = 2131034272;
		}
		
		public class Layout {
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
			
			public const int AnimalEventSummary = 2130903040;
			
			public const int BullBirthIDView = 2130903066;
			
			public const int BullCodeView = 2130903067;
			
			public const int BullItem = 2130903041;
			
			public const int EnterBullCode = 2130903042;
			
			public const int EnterEventDateView = 2130903068;
			
			public const int EnterSemenBatch = 2130903043;
			
			public const int EnterSemenBatchView = 2130903069;
			
			public const int EventAnimal = 2130903044;
			
			public const int EventSummaryView = 2130903070;
			
			public const int ExpandRecentEvent = 2130903045;
			
			public const int ExpandRecentEventView = 2130903071;
			
			public const int FavouriteItem = 2130903046;
			
			public const int find_animal = 2130903072;
			
			public const int FindAnimal = 2130903047;
			
			public const int FindAnimalCowItem = 2130903048;
			
			public const int FindBull = 2130903049;
			
			public const int Help = 2130903050;
			
			public const int HerdItem = 2130903051;
			
			public const int HerdSelection = 2130903052;
			
			public const int Home = 2130903053;
			
			public const int HomeMenuLayout = 2130903073;
			
			public const int ListItem = 2130903054;
			
			public const int Loading = 2130903055;
			
			public const int MenuHerdItem = 2130903056;
			
			public const int OptionsSelectorView = 2130903074;
			
			public const int PickEventDate = 2130903057;
			
			public const int RecentEventItem = 2130903058;
			
			public const int SelectList = 2130903059;
			
			public const int SideMenu = 2130903060;
			
			public const int SignIn = 2130903061;
			
			public const int SignInHelp = 2130903062;
			
			public const int slidingmenumain = 2130903063;
			
			public const int TermsAndConditions = 2130903064;
			
			public const int WorkflowHeader = 2130903065;
		}
		
		public class String {
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
			
			public const int label = 2131230720;
		}
		
		public class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
			
			public const int Button = 2131296282;
			
			public const int Button_Large = 2131296283;
			
			public const int Button_Large_Orange = 2131296284;
			
			public const int Button_Large_Red = 2131296285;
			
			public const int Button_Menu = 2131296286;
			
			public const int Button_Normal = 2131296288;
			
			public const int Button_Normal_Orange = 2131296289;
			
			public const int Button_Sync = 2131296287;
			
			public const int HomeButton = 2131296279;
			
			public const int ListItem = 2131296278;
			
			public const int ListItem_RadioButton = 2131296281;
			
			public const int ListItemNoBackground = 2131296280;
			
			public const int ListView = 2131296277;
			
			public const int RadioButtonTab = 2131296290;
			
			public const int SegmentedButton = 2131296291;
			
			public const int Text = 2131296257;
			
			public const int Text_BoldBlue = 2131296266;
			
			public const int Text_CopyDark = 2131296274;
			
			public const int Text_CopyDark_Bold = 2131296275;
			
			public const int Text_CopyLight = 2131296276;
			
			public const int Text_CopyWhite = 2131296267;
			
			public const int Text_Derived = 2131296260;
			
			public const int Text_ErrorMessage = 2131296271;
			
			public const int Text_Header = 2131296262;
			
			public const int Text_Header_Bold = 2131296264;
			
			public const int Text_InputField = 2131296269;
			
			public const int Text_InputField_Large = 2131296270;
			
			public const int Text_InputFieldLabel = 2131296268;
			
			public const int Text_Label = 2131296263;
			
			public const int Text_MenuHeader = 2131296272;
			
			public const int Text_MenuItem = 2131296273;
			
			public const int Text_SmallLightBlue = 2131296258;
			
			public const int Text_SmallOrange = 2131296259;
			
			public const int Text_Tab = 2131296265;
			
			public const int Text_Title = 2131296261;
			
			public const int Theme_Splash = 2131296256;
		}
		
		public class Xml {
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
			
			public const int authenticator = 2130968576;
			
			public const int authenticatorprefs = 2130968577;
		}
		
		public class Styleable {
			
			public static int[] SlidingMenu = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981};
			
			public const int SlidingMenu_behindOffset = 3;
			
			public const int SlidingMenu_behindScrollScale = 5;
			
			public const int SlidingMenu_behindWidth = 4;
			
			public const int SlidingMenu_fadeDegree = 11;
			
			public const int SlidingMenu_fadeEnabled = 10;
			
			public const int SlidingMenu_mode = 0;
			
			public const int SlidingMenu_selectorDrawable = 13;
			
			public const int SlidingMenu_selectorEnabled = 12;
			
			public const int SlidingMenu_shadowDrawable = 8;
			
			public const int SlidingMenu_shadowWidth = 9;
			
			public const int SlidingMenu_touchModeAbove = 6;
			
			public const int SlidingMenu_touchModeBehind = 7;
			
			public const int SlidingMenu_viewAbove = 1;
			
			public const int SlidingMenu_viewBehind = 2;
			
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
