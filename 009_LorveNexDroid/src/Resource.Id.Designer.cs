#pragma warning disable 1591

namespace LorveNex.Droid {
    
    
    public partial class Resource {
        

        public partial class Id {
            
            public const int accelerate = 2131230796;
            
            public const int accessibility_action_clickable_span = 2131230797;
            
            public const int accessibility_custom_action_0 = 2131230798;
            
            public const int accessibility_custom_action_1 = 2131230799;
            
            public const int accessibility_custom_action_10 = 2131230800;
            
            public const int accessibility_custom_action_11 = 2131230801;
            
            public const int accessibility_custom_action_12 = 2131230802;
            
            public const int accessibility_custom_action_13 = 2131230803;
            
            public const int accessibility_custom_action_14 = 2131230804;
            
            public const int accessibility_custom_action_15 = 2131230805;
            
            public const int accessibility_custom_action_16 = 2131230806;
            
            public const int accessibility_custom_action_17 = 2131230807;
            
            public const int accessibility_custom_action_18 = 2131230808;
            
            public const int accessibility_custom_action_19 = 2131230809;
            
            public const int accessibility_custom_action_2 = 2131230810;
            
            public const int accessibility_custom_action_20 = 2131230811;
            
            public const int accessibility_custom_action_21 = 2131230812;
            
            public const int accessibility_custom_action_22 = 2131230813;
            
            public const int accessibility_custom_action_23 = 2131230814;
            
            public const int accessibility_custom_action_24 = 2131230815;
            
            public const int accessibility_custom_action_25 = 2131230816;
            
            public const int accessibility_custom_action_26 = 2131230817;
            
            public const int accessibility_custom_action_27 = 2131230818;
            
            public const int accessibility_custom_action_28 = 2131230819;
            
            public const int accessibility_custom_action_29 = 2131230820;
            
            public const int accessibility_custom_action_3 = 2131230821;
            
            public const int accessibility_custom_action_30 = 2131230822;
            
            public const int accessibility_custom_action_31 = 2131230823;
            
            public const int accessibility_custom_action_4 = 2131230824;
            
            public const int accessibility_custom_action_5 = 2131230825;
            
            public const int accessibility_custom_action_6 = 2131230826;
            
            public const int accessibility_custom_action_7 = 2131230827;
            
            public const int accessibility_custom_action_8 = 2131230828;
            
            public const int accessibility_custom_action_9 = 2131230829;
            
            public const int acknowledgement_item_copyright_textview = 2131230830;
            
            public const int acknowledgement_item_license_textview = 2131230831;
            
            public const int acknowledgement_item_name_textview = 2131230832;
            
            public const int acknowledgments_back_button = 2131230833;
            
            public const int acknowledgments_recyclerview = 2131230834;
            
            public const int action0 = 2131230835;
            
            public const int actionBtn = 2131230836;
            
            public const int actionDown = 2131230837;
            
            public const int actionDownUp = 2131230838;
            
            public const int actions = 2131230857;
            
            public const int actionUp = 2131230839;
            
            public const int action_bar = 2131230840;
            
            public const int action_bar_activity_content = 2131230841;
            
            public const int action_bar_container = 2131230842;
            
            public const int action_bar_root = 2131230843;
            
            public const int action_bar_spinner = 2131230844;
            
            public const int action_bar_subtitle = 2131230845;
            
            public const int action_bar_title = 2131230846;
            
            public const int action_container = 2131230847;
            
            public const int action_context_bar = 2131230848;
            
            public const int action_divider = 2131230849;
            
            public const int action_image = 2131230850;
            
            public const int action_menu_divider = 2131230851;
            
            public const int action_menu_presenter = 2131230852;
            
            public const int action_mode_bar = 2131230853;
            
            public const int action_mode_bar_stub = 2131230854;
            
            public const int action_mode_close_button = 2131230855;
            
            public const int action_text = 2131230856;
            
            public const int activeTackleChooseRigButton = 2131230858;
            
            public const int activeTackleChooseTackleButton = 2131230859;
            
            public const int ActivityLine1Text = 2131230721;
            
            public const int ActivityLine2Text = 2131230722;
            
            public const int activityToolbar = 2131230860;
            
            public const int activity_chooser_view_content = 2131230861;
            
            public const int @add = 2131230862;
            
            public const int add_bait_category_pickercontrol = 2131230863;
            
            public const int add_bait_footer_container = 2131230864;
            
            public const int add_bait_fragment_back_button = 2131230865;
            
            public const int add_bait_length_textcontrol = 2131230866;
            
            public const int add_bait_notes_formcontrol = 2131230867;
            
            public const int add_bait_photo_control = 2131230868;
            
            public const int add_bait_save_and_copy_button = 2131230869;
            
            public const int add_bait_save_button = 2131230870;
            
            public const int add_bait_title_textview = 2131230871;
            
            public const int add_bait_toolbar = 2131230872;
            
            public const int add_bait_type_pickercontrol = 2131230873;
            
            public const int add_bait_unit_of_measurement_pickercontrol = 2131230874;
            
            public const int add_device_back_button = 2131230875;
            
            public const int add_device_body = 2131230876;
            
            public const int add_device_button = 2131230877;
            
            public const int add_device_content_container = 2131230878;
            
            public const int add_device_frame = 2131230879;
            
            public const int add_device_header = 2131230880;
            
            public const int add_device_learn_more = 2131230881;
            
            public const int add_device_support_button = 2131230882;
            
            public const int add_device_support_buttons = 2131230883;
            
            public const int add_device_title = 2131230884;
            
            public const int add_device_try_again_button = 2131230885;
            
            public const int add_fly_category_pickercontrol = 2131230886;
            
            public const int add_fly_footer_container = 2131230887;
            
            public const int add_fly_fragment_back_button = 2131230888;
            
            public const int add_fly_name_textcontrol = 2131230889;
            
            public const int add_fly_notes_formcontrol = 2131230890;
            
            public const int add_fly_photo_control = 2131230891;
            
            public const int add_fly_save_and_copy_button = 2131230892;
            
            public const int add_fly_save_button = 2131230893;
            
            public const int add_fly_size_textcontrol = 2131230894;
            
            public const int add_fly_title_textview = 2131230895;
            
            public const int add_fly_toolbar = 2131230896;
            
            public const int add_friend_add_friend_button = 2131230897;
            
            public const int add_friend_back_textview = 2131230898;
            
            public const int add_friend_copy_friendcode_button = 2131230899;
            
            public const int add_friend_friend_code_edittext = 2131230900;
            
            public const int add_friend_share_friendcode_button = 2131230901;
            
            public const int add_friend_title_textview = 2131230902;
            
            public const int add_friend_user_friendcode_textview = 2131230903;
            
            public const int add_gear_fragment_close_textview = 2131230904;
            
            public const int add_gear_fragment_recyclerview = 2131230905;
            
            public const int add_gear_list_item_chevron_textview = 2131230906;
            
            public const int add_gear_list_item_name_textview = 2131230907;
            
            public const int add_kayak_back_button = 2131230908;
            
            public const int add_kayak_brand_color_pickercontrol = 2131230909;
            
            public const int add_kayak_brand_pickercontrol = 2131230910;
            
            public const int add_kayak_footer_container = 2131230911;
            
            public const int add_kayak_hin_textcontrol = 2131230912;
            
            public const int add_kayak_model_pickercontrol = 2131230913;
            
            public const int add_kayak_mods_notescontrol = 2131230914;
            
            public const int add_kayak_paddles_textcontrol = 2131230915;
            
            public const int add_kayak_pfd_textcontrol = 2131230916;
            
            public const int add_kayak_photo_control = 2131230917;
            
            public const int add_kayak_save_button = 2131230918;
            
            public const int add_kayak_title_textview = 2131230919;
            
            public const int add_kayak_toolbar = 2131230920;
            
            public const int add_kayak_year_textcontrol = 2131230921;
            
            public const int add_line_brand_pickercontrol = 2131230922;
            
            public const int add_line_color_pickercontrol = 2131230923;
            
            public const int add_line_fragment_back_button = 2131230924;
            
            public const int add_line_line_test_textcontrol = 2131230925;
            
            public const int add_line_model_pickercontrol = 2131230926;
            
            public const int add_line_notescontrol = 2131230927;
            
            public const int add_line_photocontrol = 2131230928;
            
            public const int add_line_save_button = 2131230929;
            
            public const int add_line_title_textview = 2131230930;
            
            public const int add_line_toolbar = 2131230931;
            
            public const int add_line_type_pickercontrol = 2131230932;
            
            public const int add_lure_brand_pickercontrol = 2131230933;
            
            public const int add_lure_category_pickercontrol = 2131230934;
            
            public const int add_lure_footer_container = 2131230935;
            
            public const int add_lure_fragment_back_button = 2131230936;
            
            public const int add_lure_lure_pickercontrol = 2131230937;
            
            public const int add_lure_manufacturer_color_pickercontrol = 2131230938;
            
            public const int add_lure_notes_formcontrol = 2131230939;
            
            public const int add_lure_photo_control = 2131230940;
            
            public const int add_lure_primary_color_pickercontrol = 2131230941;
            
            public const int add_lure_save_and_copy_button = 2131230942;
            
            public const int add_lure_save_button = 2131230943;
            
            public const int add_lure_secondary_color_pickercontrol = 2131230944;
            
            public const int add_lure_size_textcontrol = 2131230945;
            
            public const int add_lure_title_textview = 2131230946;
            
            public const int add_lure_toolbar = 2131230947;
            
            public const int add_lure_unit_of_measurement_pickercontrol = 2131230948;
            
            public const int add_reel_brand_pickercontrol = 2131230949;
            
            public const int add_reel_footer_container = 2131230950;
            
            public const int add_reel_fragment_back_button = 2131230951;
            
            public const int add_reel_gear_ratio_textcontrol = 2131230952;
            
            public const int add_reel_model_number_textcontrol = 2131230953;
            
            public const int add_reel_model_pickercontrol = 2131230954;
            
            public const int add_reel_notes_formcontrol = 2131230955;
            
            public const int add_reel_photo_control = 2131230956;
            
            public const int add_reel_save_button = 2131230957;
            
            public const int add_reel_title_textview = 2131230958;
            
            public const int add_reel_toolbar = 2131230959;
            
            public const int add_reel_type_pickercontrol = 2131230960;
            
            public const int add_rod_action_pickercontrol = 2131230961;
            
            public const int add_rod_brand_pickercontrol = 2131230962;
            
            public const int add_rod_category_pickercontrol = 2131230963;
            
            public const int add_rod_combo_activity_fragment_container = 2131230964;
            
            public const int add_rod_combo_combo_name_textcontrol = 2131230965;
            
            public const int add_rod_combo_fragment_back_button = 2131230966;
            
            public const int add_rod_combo_line_actioncontrol = 2131230967;
            
            public const int add_rod_combo_next_button = 2131230968;
            
            public const int add_rod_combo_notes_formcontrol = 2131230969;
            
            public const int add_rod_combo_photo_control = 2131230970;
            
            public const int add_rod_combo_reel_actioncontrol = 2131230971;
            
            public const int add_rod_combo_rod_actioncontrol = 2131230972;
            
            public const int add_rod_combo_toolbar = 2131230973;
            
            public const int add_rod_footer_container = 2131230974;
            
            public const int add_rod_fragment_back_button = 2131230975;
            
            public const int add_rod_length_feet_textcontrol = 2131230976;
            
            public const int add_rod_length_inches_textcontrol = 2131230977;
            
            public const int add_rod_model_pickercontrol = 2131230978;
            
            public const int add_rod_next_button = 2131230979;
            
            public const int add_rod_notes_formcontrol = 2131230980;
            
            public const int add_rod_photo_control = 2131230981;
            
            public const int add_rod_power_pickercontrol = 2131230982;
            
            public const int add_rod_title_textview = 2131230983;
            
            public const int add_rod_toolbar = 2131230984;
            
            public const int adjust_height = 2131230985;
            
            public const int adjust_width = 2131230986;
            
            public const int alertTitle = 2131230987;
            
            public const int aligned = 2131230988;
            
            public const int all = 2131230989;
            
            public const int allStates = 2131230990;
            
            public const int ALT = 2131230720;
            
            public const int always = 2131230991;
            
            public const int zaldevan_vision_angling_fact_textview = 2131230992;
            
            public const int zaldevan_vision_cancel_textview = 2131230993;
            
            public const int zaldevan_vision_detected_trips_cancel_textview = 2131230994;
            
            public const int zaldevan_vision_detected_trips_container_activity_fragment_container = 2131230995;
            
            public const int zaldevan_vision_detected_trips_header_textview = 2131230996;
            
            public const int zaldevan_vision_detected_trips_recyclerview = 2131230997;
            
            public const int zaldevan_vision_detected_trips_save_button = 2131230998;
            
            public const int zaldevan_vision_detected_trips_title_textview = 2131230999;
            
            public const int zaldevan_vision_detected_trips_toolbar = 2131231000;
            
            public const int zaldevan_vision_from_date_textview = 2131231001;
            
            public const int zaldevan_vision_header_textview = 2131231002;
            
            public const int zaldevan_vision_images_recyclerview = 2131231003;
            
            public const int zaldevan_vision_intro_cancel_textview = 2131231004;
            
            public const int zaldevan_vision_intro_details_page_layout = 2131231005;
            
            public const int zaldevan_vision_intro_explanation_textview = 2131231006;
            
            public const int zaldevan_vision_intro_get_started_button = 2131231007;
            
            public const int zaldevan_vision_intro_header_textview = 2131231008;
            
            public const int zaldevan_vision_intro_initial_content_layout = 2131231009;
            
            public const int zaldevan_vision_intro_initial_content_textview = 2131231010;
            
            public const int zaldevan_vision_intro_lock_textview = 2131231011;
            
            public const int zaldevan_vision_intro_next_button = 2131231012;
            
            public const int zaldevan_vision_intro_page_indicator = 2131231013;
            
            public const int zaldevan_vision_intro_title_textview = 2131231014;
            
            public const int zaldevan_vision_intro_toolbar = 2131231015;
            
            public const int zaldevan_vision_intro_view_pager = 2131231016;
            
            public const int zaldevan_vision_percentage_textview = 2131231017;
            
            public const int zaldevan_vision_progressbar = 2131231018;
            
            public const int zaldevan_vision_toolbar = 2131231019;
            
            public const int animateToEnd = 2131231020;
            
            public const int animateToStart = 2131231021;
            
            public const int anticipate = 2131231023;
            
            public const int antiClockwise = 2131231022;
            
            public const int arc = 2131231024;
            
            public const int asConfigured = 2131231025;
            
            public const int @async = 2131231026;
            
            public const int attribute_item_label_textview = 2131231027;
            
            public const int attribute_item_value_textview = 2131231028;
            
            public const int auto = 2131231029;
            
            public const int autoComplete = 2131231030;
            
            public const int autoCompleteToEnd = 2131231031;
            
            public const int autoCompleteToStart = 2131231032;
            
            public const int automatic = 2131231033;
            
            public const int background = 2131231034;
            
            public const int badge_earned_close_button = 2131231035;
            
            public const int badge_earned_container = 2131231036;
            
            public const int badge_group_header_imageview = 2131231037;
            
            public const int badge_group_header_textview = 2131231038;
            
            public const int badge_group_recyclerview = 2131231039;
            
            public const int badge_group_see_all_button = 2131231040;
            
            public const int badge_item_badgeview = 2131231041;
            
            public const int baitAdditionalDetailsEditText = 2131231042;
            
            public const int BaitButton = 2131230725;
            
            public const int baitChooserLayoutAddBaitButton = 2131231043;
            
            public const int baitChooserLengthEditText = 2131231044;
            
            public const int baitChooserSpinnerCategory = 2131231045;
            
            public const int baitChooserSpinnerTypes = 2131231046;
            
            public const int baitChooserStaticLengthUnit = 2131231047;
            
            public const int bait_name_label = 2131231048;
            
            public const int bait_name_layout = 2131231049;
            
            public const int bait_name_value = 2131231050;
            
            public const int barrier = 2131231051;
            
            public const int baseline = 2131231054;
            
            public const int basemap_item_imageview = 2131231055;
            
            public const int basemap_item_name_textview = 2131231056;
            
            public const int basemap_item_premium_button_container = 2131231057;
            
            public const int base_map_legend_content_container = 2131231052;
            
            public const int base_map_legend_name_textview = 2131231053;
            
            public const int beginning = 2131231059;
            
            public const int beginOnFirstDraw = 2131231058;
            
            public const int bestChoice = 2131231060;
            
            public const int birthdayChooserBtnContinue = 2131231061;
            
            public const int birthdayChooserDatePicker = 2131231062;
            
            public const int blocking = 2131231063;
            
            public const int bottom = 2131231064;
            
            public const int bottomNav = 2131231065;
            
            public const int bottomNavArea = 2131231066;
            
            public const int bottomStats = 2131231067;
            
            public const int bottomtab_navarea = 2131231068;
            
            public const int bottomtab_tabbar = 2131231069;
            
            public const int BOTTOM_END = 2131230723;
            
            public const int BOTTOM_START = 2131230724;
            
            public const int bounce = 2131231070;
            
            public const int bounceBoth = 2131231071;
            
            public const int bounceEnd = 2131231072;
            
            public const int bounceStart = 2131231073;
            
            public const int box_count = 2131231074;
            
            public const int brand_details_back_textview = 2131231075;
            
            public const int brand_details_filter_textview = 2131231076;
            
            public const int brand_details_header_imageview = 2131231077;
            
            public const int brand_details_products_recyclerview = 2131231083;
            
            public const int brand_details_product_item_add_to_gear_button = 2131231078;
            
            public const int brand_details_product_item_description_textview = 2131231079;
            
            public const int brand_details_product_item_imageview = 2131231080;
            
            public const int brand_details_product_item_name_textview = 2131231081;
            
            public const int brand_details_product_item_shop_now_button = 2131231082;
            
            public const int brand_details_recycler_container = 2131231084;
            
            public const int brand_details_title_textview = 2131231085;
            
            public const int brand_details_toolbar = 2131231086;
            
            public const int browser_actions_header_text = 2131231094;
            
            public const int browser_actions_menu_items = 2131231097;
            
            public const int browser_actions_menu_item_icon = 2131231095;
            
            public const int browser_actions_menu_item_text = 2131231096;
            
            public const int browser_actions_menu_view = 2131231098;
            
            public const int browse_gear_back_textview = 2131231087;
            
            public const int browse_gear_brand_item_chevron_textview = 2131231088;
            
            public const int browse_gear_brand_item_name_textview = 2131231089;
            
            public const int browse_gear_filter_textview = 2131231090;
            
            public const int browse_gear_header_featured_brands_recyclerview = 2131231091;
            
            public const int browse_gear_recyclerview = 2131231092;
            
            public const int browse_gear_title_textview = 2131231093;
            
            public const int btnFacebookLogin = 2131231099;
            
            public const int btnGoogleLogin = 2131231100;
            
            public const int btnLogin = 2131231101;
            
            public const int btnNoTracker = 2131231102;
            
            public const int btnRegister = 2131231103;
            
            public const int button = 2131231104;
            
            public const int buttonCamera = 2131231105;
            
            public const int buttonCatch = 2131231106;
            
            public const int buttonCenterMap = 2131231107;
            
            public const int buttonMapStyle = 2131231108;
            
            public const int buttonPanel = 2131231109;
            
            public const int buttonStartStopTrip = 2131231110;
            
            public const int buttonWrench = 2131231111;
            
            public const int cache_measures = 2131231112;
            
            public const int cameratexture = 2131231113;
            
            public const int cancelBait = 2131231114;
            
            public const int cancelEndTripButton = 2131231115;
            
            public const int cancel_action = 2131231116;
            
            public const int cancel_button = 2131231117;
            
            public const int cancel_catch_fish = 2131231118;
            
            public const int carousel_item_body_textview = 2131231119;
            
            public const int carousel_item_header_textview = 2131231120;
            
            public const int carousel_item_imageview = 2131231121;
            
            public const int carryVelocity = 2131231122;
            
            public const int catchDetailImageView = 2131231123;
            
            public const int catchDetailsListView = 2131231126;
            
            public const int catchDetailTripDate = 2131231124;
            
            public const int catchDetailTripName = 2131231125;
            
            public const int catchesTextView = 2131231158;
            
            public const int catches_list_view = 2131231159;
            
            public const int catchFishButton = 2131231127;
            
            public const int catchImage = 2131231128;
            
            public const int catchListItem_Header = 2131231129;
            
            public const int catchToTripTextLabel = 2131231130;
            
            public const int catchTripLayout = 2131231131;
            
            public const int catchTripListingProfileImage = 2131231132;
            
            public const int catch_details_close_textview = 2131231133;
            
            public const int catch_details_date_textview = 2131231134;
            
            public const int catch_details_edit_container = 2131231135;
            
            public const int catch_details_edit_glyph_textview = 2131231136;
            
            public const int catch_details_gear_container = 2131231137;
            
            public const int catch_details_latitude_textview = 2131231138;
            
            public const int catch_details_length_value_textview = 2131231139;
            
            public const int catch_details_longitude_textview = 2131231140;
            
            public const int catch_details_notes_edittext = 2131231141;
            
            public const int catch_details_owner_options_container = 2131231142;
            
            public const int catch_details_photo_control = 2131231143;
            
            public const int catch_details_pinned_switch = 2131231144;
            
            public const int catch_details_remove_container = 2131231145;
            
            public const int catch_details_remove_glyph_textview = 2131231146;
            
            public const int catch_details_share_container = 2131231147;
            
            public const int catch_details_share_glyph_textview = 2131231148;
            
            public const int catch_details_trip_container = 2131231149;
            
            public const int catch_details_trip_name_textview = 2131231150;
            
            public const int catch_details_trip_name_textview_drilldown = 2131231151;
            
            public const int catch_details_type_textview = 2131231152;
            
            public const int catch_details_weight_value_textview = 2131231153;
            
            public const int catch_fish_activity_fragment_container = 2131231154;
            
            public const int catch_fish_photo_control = 2131231155;
            
            public const int catch_image_view = 2131231156;
            
            public const int catch_layout = 2131231157;
            
            public const int caughtFistGridview = 2131231160;
            
            public const int center = 2131231161;
            
            public const int centerCrop = 2131231162;
            
            public const int centerInside = 2131231163;
            
            public const int center_horizontal = 2131231164;
            
            public const int center_vertical = 2131231165;
            
            public const int chain = 2131231166;
            
            public const int chains = 2131231167;
            
            public const int challengesTabButton = 2131231205;
            
            public const int challenges_back_textview = 2131231206;
            
            public const int challenges_recyclerview = 2131231207;
            
            public const int challenges_swipe_layout = 2131231208;
            
            public const int challenges_title_textview = 2131231209;
            
            public const int challenges_toolbar_container = 2131231210;
            
            public const int challenge_details_accept_button = 2131231169;
            
            public const int challenge_details_back_button = 2131231170;
            
            public const int challenge_details_buttons = 2131231171;
            
            public const int challenge_details_cardview = 2131231172;
            
            public const int challenge_details_challenge_friend_button = 2131231173;
            
            public const int challenge_details_friends_in_progress_view = 2131231178;
            
            public const int challenge_details_friend_progress_catches_textview = 2131231174;
            
            public const int challenge_details_friend_progress_imageview = 2131231175;
            
            public const int challenge_details_friend_progress_name_textview = 2131231176;
            
            public const int challenge_details_friend_progress_view_catches_button = 2131231177;
            
            public const int challenge_details_overview_scrollview = 2131231179;
            
            public const int challenge_details_overview_scrollview_container = 2131231180;
            
            public const int challenge_details_overview_textview = 2131231181;
            
            public const int challenge_details_overview_title_label = 2131231182;
            
            public const int challenge_details_progressview = 2131231183;
            
            public const int challenge_details_scrollview = 2131231184;
            
            public const int challenge_details_scrollview_container = 2131231185;
            
            public const int challenge_details_share_button = 2131231186;
            
            public const int challenge_details_share_textview = 2131231187;
            
            public const int challenge_details_spoils_textview = 2131231188;
            
            public const int challenge_details_spoils_title_label = 2131231189;
            
            public const int challenge_details_tabbar = 2131231190;
            
            public const int challenge_details_title_text = 2131231191;
            
            public const int challenge_details_toolbar = 2131231192;
            
            public const int challenge_details_toolbar_container = 2131231193;
            
            public const int challenge_details_viewpager = 2131231195;
            
            public const int challenge_details_view_container = 2131231194;
            
            public const int challenge_detail_friends_scrollview_container = 2131231168;
            
            public const int challenge_friends_details_in_progress_label = 2131231197;
            
            public const int challenge_friends_details_overview_textview = 2131231198;
            
            public const int challenge_friends_details_overview_title_label = 2131231199;
            
            public const int challenge_friend_details_progressview = 2131231196;
            
            public const int challenge_list_item_cardview = 2131231200;
            
            public const int challenge_progress_details_back_button = 2131231201;
            
            public const int challenge_progress_details_progressview = 2131231202;
            
            public const int challenge_progress_details_recycler_view = 2131231203;
            
            public const int challenge_progress_details_toolbar = 2131231204;
            
            public const int checkbox = 2131231211;
            
            public const int @checked = 2131231212;
            
            public const int chip = 2131231213;
            
            public const int chip1 = 2131231214;
            
            public const int chip2 = 2131231215;
            
            public const int chip3 = 2131231216;
            
            public const int chip_group = 2131231217;
            
            public const int chooserListViewRowDescription = 2131231218;
            
            public const int chooserListViewRowItemImageView = 2131231219;
            
            public const int chooserListViewRowItemName = 2131231220;
            
            public const int chooserListViewRowItemStat = 2131231221;
            
            public const int chooser_item_checkbox = 2131231222;
            
            public const int chooser_list_view = 2131231223;
            
            public const int chronometer = 2131231224;
            
            public const int circle_center = 2131231225;
            
            public const int clarity_label = 2131231226;
            
            public const int clarity_layout = 2131231227;
            
            public const int clarity_value = 2131231228;
            
            public const int clear_text = 2131231229;
            
            public const int clip_horizontal = 2131231230;
            
            public const int clip_vertical = 2131231231;
            
            public const int clockwise = 2131231232;
            
            public const int closeBtn = 2131231233;
            
            public const int closeFlyText = 2131231234;
            
            public const int closeLureCommand = 2131231235;
            
            public const int closest = 2131231236;
            
            public const int collapseActionView = 2131231237;
            
            public const int colorCirclesContainer = 2131231238;
            
            public const int colorViewHolder1 = 2131231239;
            
            public const int colorViewHolder2 = 2131231240;
            
            public const int colorViewHolderSpacer = 2131231241;
            
            public const int com_facebook_body_frame = 2131231242;
            
            public const int com_facebook_button_xout = 2131231243;
            
            public const int com_facebook_device_auth_instructions = 2131231244;
            
            public const int com_facebook_fragment_container = 2131231245;
            
            public const int com_facebook_login_fragment_progress_bar = 2131231246;
            
            public const int com_facebook_smart_instructions_0 = 2131231247;
            
            public const int com_facebook_smart_instructions_or = 2131231248;
            
            public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131231249;
            
            public const int com_facebook_tooltip_bubble_view_text_body = 2131231250;
            
            public const int com_facebook_tooltip_bubble_view_top_pointer = 2131231251;
            
            public const int confirmation_code = 2131231253;
            
            public const int confirm_button = 2131231252;
            
            public const int connectADeviceHeader = 2131231254;
            
            public const int connectedDeviceCellContainer = 2131231255;
            
            public const int connectedDevicesFooterLabel = 2131231256;
            
            public const int connectedDevicesFrame = 2131231257;
            
            public const int connectedDevicesHeader = 2131231258;
            
            public const int connectedDevicesNavBarTitle = 2131231259;
            
            public const int connectedDevicesRecyclerView = 2131231260;
            
            public const int connected_devices_activity_fragment_container = 2131231261;
            
            public const int connected_devices_back_button = 2131231262;
            
            public const int connected_devices_bullseye_card = 2131231263;
            
            public const int connected_devices_content_container = 2131231264;
            
            public const int connected_devices_empty_state = 2131231265;
            
            public const int connected_devices_ralvitor_card = 2131231266;
            
            public const int connected_devices_vr_card = 2131231267;
            
            public const int constraint = 2131231268;
            
            public const int container = 2131231269;
            
            public const int content = 2131231270;
            
            public const int contentContainer = 2131231271;
            
            public const int contentPanel = 2131231272;
            
            public const int contiguous = 2131231273;
            
            public const int continuousVelocity = 2131231274;
            
            public const int coordinator = 2131231275;
            
            public const int cos = 2131231276;
            
            public const int counterclockwise = 2131231277;
            
            public const int cropImageView = 2131231278;
            
            public const int CropOverlayView = 2131230727;
            
            public const int CropProgressBar = 2131230728;
            
            public const int crop_image_menu_crop = 2131231279;
            
            public const int crop_image_menu_flip = 2131231280;
            
            public const int crop_image_menu_flip_horizontally = 2131231281;
            
            public const int crop_image_menu_flip_vertically = 2131231282;
            
            public const int crop_image_menu_rotate_left = 2131231283;
            
            public const int crop_image_menu_rotate_right = 2131231284;
            
            public const int CTRL = 2131230726;
            
            public const int CurrentExtentEndTimeLabel = 2131230729;
            
            public const int CurrentExtentFill = 2131230730;
            
            public const int CurrentExtentStartTimeLabel = 2131230731;
            
            public const int currentState = 2131231285;
            
            public const int current_tackle_done_btn = 2131231286;
            
            public const int current_tackle_space = 2131231287;
            
            public const int current_tackle_title = 2131231288;
            
            public const int custom = 2131231289;
            
            public const int customPanel = 2131231290;
            
            public const int customPopUp = 2131231291;
            
            public const int customPopUpFontAwesomeIcon = 2131231292;
            
            public const int customPopUpMsg = 2131231293;
            
            public const int cut = 2131231294;
            
            public const int dark = 2131231295;
            
            public const int date_picker_actions = 2131231296;
            
            public const int date_text = 2131231297;
            
            public const int debugA = 2131231298;
            
            public const int debugB = 2131231299;
            
            public const int debugC = 2131231300;
            
            public const int debugD = 2131231301;
            
            public const int debugE = 2131231302;
            
            public const int debugGetMap = 2131231303;
            
            public const int debugGetPath = 2131231304;
            
            public const int debugGetPins = 2131231305;
            
            public const int debugGetTrip = 2131231306;
            
            public const int debugnav1 = 2131231307;
            
            public const int debugnav2 = 2131231308;
            
            public const int debugnav3 = 2131231309;
            
            public const int decelerate = 2131231310;
            
            public const int decelerateAndComplete = 2131231311;
            
            public const int decor_content_parent = 2131231312;
            
            public const int default_activity_button = 2131231313;
            
            public const int deltaRelative = 2131231314;
            
            public const int dependency_ordering = 2131231315;
            
            public const int descriptionTxt = 2131231316;
            
            public const int design_bottom_sheet = 2131231317;
            
            public const int design_menu_item_action_area = 2131231318;
            
            public const int design_menu_item_action_area_stub = 2131231319;
            
            public const int design_menu_item_text = 2131231320;
            
            public const int design_navigation_view = 2131231321;
            
            public const int details_label = 2131231322;
            
            public const int detected_fish_photo_imageview = 2131231323;
            
            public const int detected_trips_item_name_textview = 2131231325;
            
            public const int detected_trips_item_subtitle_textview = 2131231326;
            
            public const int detected_trip_photo_imageview = 2131231324;
            
            public const int deviceStatusTextView = 2131231327;
            
            public const int device_cards_container = 2131231328;
            
            public const int dialog_button = 2131231329;
            
            public const int dimensions = 2131231330;
            
            public const int direct = 2131231331;
            
            public const int disableHome = 2131231332;
            
            public const int disableIntraAutoTransition = 2131231333;
            
            public const int disablePostScroll = 2131231334;
            
            public const int disableScroll = 2131231335;
            
            public const int discoverableDevicesTextDetail = 2131231336;
            
            public const int disjoint = 2131231337;
            
            public const int display_always = 2131231338;
            
            public const int dragAnticlockwise = 2131231339;
            
            public const int dragClockwise = 2131231340;
            
            public const int dragDown = 2131231341;
            
            public const int dragEnd = 2131231342;
            
            public const int dragLeft = 2131231343;
            
            public const int dragRight = 2131231344;
            
            public const int dragStart = 2131231345;
            
            public const int dragUp = 2131231346;
            
            public const int drawer_layout = 2131231347;
            
            public const int dropdown_menu = 2131231348;
            
            public const int earned_badge_carousel_item_view_container = 2131231349;
            
            public const int easeIn = 2131231350;
            
            public const int easeInOut = 2131231351;
            
            public const int easeOut = 2131231352;
            
            public const int east = 2131231353;
            
            public const int EditCatchButton = 2131230732;
            
            public const int EditCatchCancelButton = 2131230733;
            
            public const int EditCatchLayout = 2131230734;
            
            public const int EditTripLinearLayout = 2131230735;
            
            public const int edit_zaldevan_vision_trip_back_textview = 2131231354;
            
            public const int edit_zaldevan_vision_trip_location_glyph_textview = 2131231355;
            
            public const int edit_zaldevan_vision_trip_location_name_textview = 2131231356;
            
            public const int edit_zaldevan_vision_trip_mapview = 2131231357;
            
            public const int edit_zaldevan_vision_trip_options_textview = 2131231358;
            
            public const int edit_zaldevan_vision_trip_photo_recyclerview = 2131231359;
            
            public const int edit_zaldevan_vision_trip_title_textview = 2131231360;
            
            public const int edit_zaldevan_vision_trip_toolbar = 2131231361;
            
            public const int edit_zaldevan_vision_trip_trip_name_textview = 2131231362;
            
            public const int edit_query = 2131231363;
            
            public const int edit_vision_trip_catch_photo_cached_imageview = 2131231364;
            
            public const int elastic = 2131231365;
            
            public const int embedded_webview_back_button = 2131231366;
            
            public const int embedded_webview_back_container = 2131231367;
            
            public const int embedded_webview_close_button = 2131231368;
            
            public const int embedded_webview_webview = 2131231369;
            
            public const int emptyList = 2131231370;
            
            public const int empty_message_txt = 2131231371;
            
            public const int end = 2131231372;
            
            public const int endToStart = 2131231373;
            
            public const int EndTripText = 2131230736;
            
            public const int end_padder = 2131231374;
            
            public const int enterAlways = 2131231375;
            
            public const int enterAlwaysCollapsed = 2131231376;
            
            public const int enterNotesLabel = 2131231377;
            
            public const int errorSign = 2131231378;
            
            public const int errorTextView = 2131231379;
            
            public const int exitUntilCollapsed = 2131231380;
            
            public const int expanded_menu = 2131231382;
            
            public const int expand_activities_button = 2131231381;
            
            public const int exploreChallengesRecyclerView = 2131231383;
            
            public const int exploreTabButtons = 2131231384;
            
            public const int explore_challenges_empty_state = 2131231385;
            
            public const int facebookImage = 2131231386;
            
            public const int fade = 2131231387;
            
            public const int faqbutton = 2131231388;
            
            public const int fbedittext = 2131231389;
            
            public const int featured_brand_imageview = 2131231390;
            
            public const int featured_gear_carousel_item_product_imageview = 2131231391;
            
            public const int feedTabButton = 2131231392;
            
            public const int feedViewBackButton = 2131231393;
            
            public const int feedViewHeader = 2131231394;
            
            public const int feedWebView = 2131231395;
            
            public const int fill = 2131231396;
            
            public const int filled = 2131231399;
            
            public const int fill_horizontal = 2131231397;
            
            public const int fill_vertical = 2131231398;
            
            public const int filterable_listview_filter_text = 2131231403;
            
            public const int filterable_listview_sub_heading = 2131231404;
            
            public const int filterable_list_view = 2131231402;
            
            public const int filter_spinner = 2131231400;
            
            public const int filter_text = 2131231401;
            
            public const int find_friends_layout = 2131231405;
            
            public const int fishmap_compass = 2131231418;
            
            public const int fishModeCastTextView = 2131231406;
            
            public const int fishModeDistanceTextView = 2131231407;
            
            public const int fishModeHelpImageView = 2131231408;
            
            public const int fishModeMainFragDebugTextView = 2131231409;
            
            public const int fishModeMainScreenFragTackleBoxButton = 2131231410;
            
            public const int fishModeSpeedTextView = 2131231411;
            
            public const int fishModeTripStatsListView = 2131231412;
            
            public const int fishmode_tutorial_gotit_button = 2131231419;
            
            public const int fishmode_tutorial_imageview = 2131231420;
            
            public const int fishmode_tutorial_page_indicator = 2131231421;
            
            public const int fishmode_tutorial_skip_textview = 2131231422;
            
            public const int fishmode_tutorial_slide_content = 2131231423;
            
            public const int fishmode_tutorial_slide_title = 2131231424;
            
            public const int fishmode_tutorial_viewpager = 2131231425;
            
            public const int fish_map_drop_waypoint_button = 2131231413;
            
            public const int fish_map_frame_container = 2131231414;
            
            public const int fish_map_livestatusview = 2131231415;
            
            public const int fish_map_mapview = 2131231416;
            
            public const int fish_type_radio_group = 2131231417;
            
            public const int fitCenter = 2131231426;
            
            public const int fitToContents = 2131231427;
            
            public const int @fixed = 2131231428;
            
            public const int flip = 2131231429;
            
            public const int floating = 2131231430;
            
            public const int FlyButton = 2131230738;
            
            public const int flyChooserLayoutAddFlyButton = 2131231431;
            
            public const int flyChooserNameEditText = 2131231432;
            
            public const int flyChooserSizeEditText = 2131231433;
            
            public const int flyChooserSpinnerCategories = 2131231434;
            
            public const int flyoutcontent_appbar = 2131231438;
            
            public const int fly_name_label = 2131231435;
            
            public const int fly_name_layout = 2131231436;
            
            public const int fly_name_value = 2131231437;
            
            public const int forever = 2131231439;
            
            public const int forgetBtn = 2131231440;
            
            public const int ForgotPasswordButton = 2131230739;
            
            public const int fourthLureImage = 2131231441;
            
            public const int fourthLureLabel = 2131231442;
            
            public const int fragmentContainer = 2131231443;
            
            public const int fragment_container_view_tag = 2131231444;
            
            public const int frameLayout1 = 2131231445;
            
            public const int freshWaterButton = 2131231446;
            
            public const int freshWaterSpeciesList = 2131231447;
            
            public const int friend_group_recyclerview = 2131231448;
            
            public const int friend_group_see_all_button = 2131231449;
            
            public const int friend_item_live_status = 2131231450;
            
            public const int friend_item_profile_picture_imageview = 2131231451;
            
            public const int friends_add_friend_textview = 2131231452;
            
            public const int friends_back_textview = 2131231453;
            
            public const int friends_layout = 2131231454;
            
            public const int friends_recyclerview = 2131231455;
            
            public const int friends_swipe_layout = 2131231456;
            
            public const int friends_title_textview = 2131231457;
            
            public const int frost = 2131231458;
            
            public const int FullExtentEndGuide = 2131230740;
            
            public const int FullExtentEndTimeLabel = 2131230741;
            
            public const int FullExtentEndTimeTickmark = 2131230742;
            
            public const int FullExtentStartGuide = 2131230743;
            
            public const int FullExtentStartTimeLabel = 2131230744;
            
            public const int FullExtentStartTimeTickmark = 2131230745;
            
            public const int full_friend_item_accept_button = 2131231459;
            
            public const int full_friend_item_button_container = 2131231460;
            
            public const int full_friend_item_decline_button = 2131231461;
            
            public const int full_friend_item_handle_textview = 2131231462;
            
            public const int full_friend_item_imageview = 2131231463;
            
            public const int full_friend_item_live_status = 2131231464;
            
            public const int full_friend_item_name_textview = 2131231465;
            
            public const int full_screen_trip_map_collapse_button = 2131231466;
            
            public const int full_screen_trip_map_photo_recyclerview = 2131231467;
            
            public const int full_screen_trip_map_replay_button = 2131231468;
            
            public const int FUNCTION = 2131230737;
            
            public const int gagename = 2131231469;
            
            public const int gageselectedFontAwesome = 2131231470;
            
            public const int GalleryListView = 2131230746;
            
            public const int gear_change_details_close_textview = 2131231471;
            
            public const int gear_change_details_date_textview = 2131231472;
            
            public const int gear_change_details_edit_container = 2131231473;
            
            public const int gear_change_details_edit_glyph_textview = 2131231474;
            
            public const int gear_change_details_gear_container = 2131231475;
            
            public const int gear_change_details_latitude_textview = 2131231476;
            
            public const int gear_change_details_longitude_textview = 2131231477;
            
            public const int gear_change_details_notes_edittext = 2131231478;
            
            public const int gear_change_details_owner_options_container = 2131231479;
            
            public const int gear_change_details_photo_control = 2131231480;
            
            public const int gear_change_details_pinned_switch = 2131231481;
            
            public const int gear_change_details_remove_container = 2131231482;
            
            public const int gear_change_details_remove_glyph_textview = 2131231483;
            
            public const int gear_change_details_share_container = 2131231484;
            
            public const int gear_change_details_share_glyph_textview = 2131231485;
            
            public const int gear_change_details_trip_container = 2131231486;
            
            public const int gear_change_details_trip_name_textview = 2131231487;
            
            public const int gear_change_details_trip_name_textview_drilldown = 2131231488;
            
            public const int gear_change_details_type_textview = 2131231489;
            
            public const int gear_content_container = 2131231490;
            
            public const int gear_details_appbar = 2131231491;
            
            public const int gear_details_back_textview = 2131231492;
            
            public const int gear_details_collapse_toolbar = 2131231493;
            
            public const int gear_details_details_container = 2131231494;
            
            public const int gear_details_header_delete_button = 2131231495;
            
            public const int gear_details_header_edit_button = 2131231496;
            
            public const int gear_details_header_imageview = 2131231497;
            
            public const int gear_details_header_notes_container = 2131231498;
            
            public const int gear_details_header_notes_textview = 2131231499;
            
            public const int gear_details_header_purchase_button = 2131231500;
            
            public const int gear_details_header_view = 2131231501;
            
            public const int gear_details_notes_toggle_textview = 2131231502;
            
            public const int gear_details_share_textview = 2131231503;
            
            public const int gear_details_statistics_container = 2131231504;
            
            public const int gear_details_statistics_recycler_view = 2131231505;
            
            public const int gear_details_title_textview = 2131231506;
            
            public const int gear_details_toolbar = 2131231507;
            
            public const int gear_details_viewpager = 2131231509;
            
            public const int gear_details_viewpager_tabbar = 2131231510;
            
            public const int gear_details_view_recycler_view = 2131231508;
            
            public const int gear_fragment_toolbar = 2131231511;
            
            public const int gear_fragment_wait_for_sync_container = 2131231512;
            
            public const int genderChooserBtnContinue = 2131231513;
            
            public const int genderChooserFemaleImageBtn = 2131231514;
            
            public const int genderChooserMaleImageBtn = 2131231515;
            
            public const int ghost_view = 2131231516;
            
            public const int ghost_view_holder = 2131231517;
            
            public const int GiantButtonLayout = 2131230747;
            
            public const int giantStartTripButton = 2131231518;
            
            public const int goliveintro_bodytextview = 2131231520;
            
            public const int goliveintro_dontaskcontainer = 2131231521;
            
            public const int goliveintro_dontaskswitch = 2131231522;
            
            public const int goliveintro_golivebutton = 2131231523;
            
            public const int goliveintro_header = 2131231524;
            
            public const int goliveintro_icon = 2131231525;
            
            public const int golive_titletextview = 2131231519;
            
            public const int gone = 2131231526;
            
            public const int googleImage = 2131231527;
            
            public const int got_it_btn = 2131231528;
            
            public const int graph = 2131231529;
            
            public const int graph_wrap = 2131231530;
            
            public const int grey_divider = 2131231531;
            
            public const int grouping = 2131231533;
            
            public const int groups = 2131231534;
            
            public const int group_divider = 2131231532;
            
            public const int guideline = 2131231535;
            
            public const int header_title = 2131231536;
            
            public const int helpImage = 2131231537;
            
            public const int hideable = 2131231538;
            
            public const int highLowTxt = 2131231539;
            
            public const int historicwaypoint_header = 2131231541;
            
            public const int historic_waypoint_listview = 2131231540;
            
            public const int home = 2131231542;
            
            public const int homeAsUp = 2131231543;
            
            public const int honorRequest = 2131231544;
            
            public const int horizontal_only = 2131231545;
            
            public const int hwicon = 2131231546;
            
            public const int hybrid = 2131231547;
            
            public const int icon = 2131231548;
            
            public const int icon_frame = 2131231549;
            
            public const int icon_group = 2131231550;
            
            public const int icon_only = 2131231551;
            
            public const int ifRoom = 2131231552;
            
            public const int ignore = 2131231553;
            
            public const int ignoreRequest = 2131231554;
            
            public const int image = 2131231555;
            
            public const int imageBackButton = 2131231556;
            
            public const int imageFull = 2131231557;
            
            public const int imageView = 2131231558;
            
            public const int ImageView_image = 2131230748;
            
            public const int immediateStop = 2131231559;
            
            public const int included = 2131231560;
            
            public const int info = 2131231561;
            
            public const int inline = 2131231562;
            
            public const int inputContainer = 2131231563;
            
            public const int inputDialogEditText = 2131231564;
            
            public const int invisible = 2131231565;
            
            public const int inward = 2131231566;
            
            public const int italic = 2131231567;
            
            public const int item_touch_helper_previous_elevation = 2131231568;
            
            public const int iv_delete = 2131231569;
            
            public const int jumpToEnd = 2131231570;
            
            public const int jumpToStart = 2131231571;
            
            public const int lLayoutGrid = 2131231572;
            
            public const int labeled = 2131231573;
            
            public const int large = 2131231574;
            
            public const int last = 2131231575;
            
            public const int layout = 2131231576;
            
            public const int lblDenied = 2131231577;
            
            public const int lblLoginText = 2131231578;
            
            public const int left = 2131231579;
            
            public const int leftDrawerItem = 2131231580;
            
            public const int LeftIcon = 2131230749;
            
            public const int leftToRight = 2131231581;
            
            public const int left_drawer = 2131231582;
            
            public const int left_toggle = 2131231583;
            
            public const int legacy = 2131231584;
            
            public const int length_label = 2131231585;
            
            public const int length_layout = 2131231586;
            
            public const int length_value = 2131231587;
            
            public const int light = 2131231588;
            
            public const int line1 = 2131231589;
            
            public const int line3 = 2131231590;
            
            public const int linear = 2131231599;
            
            public const int linearLayout1 = 2131231600;
            
            public const int linearLayout2 = 2131231601;
            
            public const int lineChooserLayoutAddLineButton = 2131231591;
            
            public const int lineChooserLayoutMatchingLinesText = 2131231592;
            
            public const int lineChooserLayoutTopTitle = 2131231593;
            
            public const int lineChooserModelEditText = 2131231594;
            
            public const int lineChooserSpinnerBrands = 2131231595;
            
            public const int lineChooserSpinnerTypes = 2131231596;
            
            public const int lineChooserTestEditText = 2131231597;
            
            public const int lineChooserTextView = 2131231598;
            
            public const int listMode = 2131231602;
            
            public const int listViewHeaderCellStyleValue1Header = 2131231603;
            
            public const int listViewItemCellValue1SubTitle = 2131231604;
            
            public const int listViewItemCellValue1Title = 2131231605;
            
            public const int list_item = 2131231606;
            
            public const int live_status_icon = 2131231607;
            
            public const int live_status_text = 2131231608;
            
            public const int location_text = 2131231609;
            
            public const int loginImageView = 2131231610;
            
            public const int lureBreakDownLayout = 2131231611;
            
            public const int lureBreakDownTextLabel = 2131231612;
            
            public const int lureChooserLayoutAddLureButton = 2131231613;
            
            public const int lureChooserLayoutMatchingLuresText = 2131231614;
            
            public const int lureChooserSizeEditText = 2131231615;
            
            public const int lureChooserSpinnerCategories = 2131231616;
            
            public const int lureChooserSpinnerManufacturers = 2131231617;
            
            public const int lureChooserSpinnerPrimaryColors = 2131231618;
            
            public const int lureChooserSpinnerSecondaryColors = 2131231619;
            
            public const int lureChooserSpinnerSizeUnits = 2131231620;
            
            public const int lureChooserSpinnerTypes = 2131231621;
            
            public const int lureNotesEditText = 2131231622;
            
            public const int lurePrivacyButton = 2131231623;
            
            public const int LuresButton = 2131230750;
            
            public const int lure_break_down_plotview = 2131231624;
            
            public const int lure_name_label = 2131231625;
            
            public const int lure_name_layout = 2131231626;
            
            public const int lure_name_value = 2131231627;
            
            public const int main_appbar = 2131231628;
            
            public const int main_tablayout = 2131231629;
            
            public const int main_toolbar = 2131231630;
            
            public const int main_viewpager = 2131231631;
            
            public const int mainViewContentArea = 2131231632;
            
            public const int maintenanceStatusMessageTextView = 2131231633;
            
            public const int map_container = 2131231634;
            
            public const int map_legend_collection_view = 2131231635;
            
            public const int map_style_basemap_recyclerview = 2131231636;
            
            public const int map_style_layers_recyclerview = 2131231637;
            
            public const int map_type_normal_rbtn = 2131231638;
            
            public const int map_type_radio_group = 2131231639;
            
            public const int map_type_satellite_rbtn = 2131231640;
            
            public const int maptoolkit = 2131231641;
            
            public const int markerTitleID = 2131231642;
            
            public const int masked = 2131231643;
            
            public const int match_constraint = 2131231644;
            
            public const int match_parent = 2131231645;
            
            public const int material_clock_display = 2131231646;
            
            public const int material_clock_face = 2131231647;
            
            public const int material_clock_hand = 2131231648;
            
            public const int material_clock_period_am_button = 2131231649;
            
            public const int material_clock_period_pm_button = 2131231650;
            
            public const int material_clock_period_toggle = 2131231651;
            
            public const int material_hour_text_input = 2131231652;
            
            public const int material_hour_tv = 2131231653;
            
            public const int material_label = 2131231654;
            
            public const int material_minute_text_input = 2131231655;
            
            public const int material_minute_tv = 2131231656;
            
            public const int material_textinput_timepicker = 2131231657;
            
            public const int material_timepicker_cancel_button = 2131231658;
            
            public const int material_timepicker_container = 2131231659;
            
            public const int material_timepicker_edit_text = 2131231660;
            
            public const int material_timepicker_mode_button = 2131231661;
            
            public const int material_timepicker_ok_button = 2131231662;
            
            public const int material_timepicker_view = 2131231663;
            
            public const int material_value_index = 2131231664;
            
            public const int materialformsedittext = 2131231665;
            
            public const int MaxThumb = 2131230752;
            
            public const int MaxThumbCenter = 2131230753;
            
            public const int media_actions = 2131231666;
            
            public const int media_controller_compat_view_tag = 2131231667;
            
            public const int message = 2131231668;
            
            public const int messenger_send_button = 2131231669;
            
            public const int META = 2131230751;
            
            public const int middle = 2131231670;
            
            public const int middle_toggle = 2131231671;
            
            public const int mini = 2131231672;
            
            public const int MinThumb = 2131230754;
            
            public const int MinThumbCenter = 2131230755;
            
            public const int mixed_grid_item_imageview = 2131231673;
            
            public const int mixed_grid_item_name_textview = 2131231674;
            
            public const int month_grid = 2131231675;
            
            public const int month_navigation_bar = 2131231676;
            
            public const int month_navigation_fragment_toggle = 2131231677;
            
            public const int month_navigation_next = 2131231678;
            
            public const int month_navigation_previous = 2131231679;
            
            public const int month_title = 2131231680;
            
            public const int moonphase_label = 2131231681;
            
            public const int moonphase_layout = 2131231682;
            
            public const int moonphase_value = 2131231683;
            
            public const int motion_base = 2131231684;
            
            public const int mr_art = 2131231685;
            
            public const int mr_cast_checkbox = 2131231686;
            
            public const int mr_cast_close_button = 2131231687;
            
            public const int mr_cast_divider = 2131231688;
            
            public const int mr_cast_group_icon = 2131231689;
            
            public const int mr_cast_group_name = 2131231690;
            
            public const int mr_cast_group_progress_bar = 2131231691;
            
            public const int mr_cast_header_name = 2131231692;
            
            public const int mr_cast_list = 2131231693;
            
            public const int mr_cast_meta_art = 2131231694;
            
            public const int mr_cast_meta_background = 2131231695;
            
            public const int mr_cast_meta_black_scrim = 2131231696;
            
            public const int mr_cast_meta_subtitle = 2131231697;
            
            public const int mr_cast_meta_title = 2131231698;
            
            public const int mr_cast_mute_button = 2131231699;
            
            public const int mr_cast_route_icon = 2131231700;
            
            public const int mr_cast_route_name = 2131231701;
            
            public const int mr_cast_route_progress_bar = 2131231702;
            
            public const int mr_cast_stop_button = 2131231703;
            
            public const int mr_cast_volume_layout = 2131231704;
            
            public const int mr_cast_volume_slider = 2131231705;
            
            public const int mr_chooser_list = 2131231706;
            
            public const int mr_chooser_route_desc = 2131231707;
            
            public const int mr_chooser_route_icon = 2131231708;
            
            public const int mr_chooser_route_name = 2131231709;
            
            public const int mr_chooser_title = 2131231710;
            
            public const int mr_close = 2131231711;
            
            public const int mr_control_divider = 2131231712;
            
            public const int mr_control_playback_ctrl = 2131231713;
            
            public const int mr_control_subtitle = 2131231714;
            
            public const int mr_control_title = 2131231715;
            
            public const int mr_control_title_container = 2131231716;
            
            public const int mr_custom_control = 2131231717;
            
            public const int mr_default_control = 2131231718;
            
            public const int mr_dialog_area = 2131231719;
            
            public const int mr_expandable_area = 2131231720;
            
            public const int mr_group_expand_collapse = 2131231721;
            
            public const int mr_group_volume_route_name = 2131231722;
            
            public const int mr_media_main_control = 2131231723;
            
            public const int mr_name = 2131231724;
            
            public const int mr_picker_close_button = 2131231725;
            
            public const int mr_picker_header_name = 2131231726;
            
            public const int mr_picker_list = 2131231727;
            
            public const int mr_picker_route_icon = 2131231728;
            
            public const int mr_picker_route_name = 2131231729;
            
            public const int mr_picker_route_progress_bar = 2131231730;
            
            public const int mr_playback_control = 2131231731;
            
            public const int mr_title_bar = 2131231732;
            
            public const int mr_volume_control = 2131231733;
            
            public const int mr_volume_group_list = 2131231734;
            
            public const int mr_volume_item_icon = 2131231735;
            
            public const int mr_volume_slider = 2131231736;
            
            public const int mt_arrow = 2131231737;
            
            public const int mt_clear = 2131231738;
            
            public const int mt_container = 2131231739;
            
            public const int mt_divider = 2131231740;
            
            public const int mt_editText = 2131231741;
            
            public const int mt_menu = 2131231742;
            
            public const int mt_menu_divider = 2131231743;
            
            public const int mt_nav = 2131231744;
            
            public const int mt_placeholder = 2131231745;
            
            public const int mt_recycler = 2131231746;
            
            public const int mt_search = 2131231747;
            
            public const int mtrl_anchor_parent = 2131231748;
            
            public const int mtrl_calendar_day_selector_frame = 2131231749;
            
            public const int mtrl_calendar_days_of_week = 2131231750;
            
            public const int mtrl_calendar_frame = 2131231751;
            
            public const int mtrl_calendar_main_pane = 2131231752;
            
            public const int mtrl_calendar_months = 2131231753;
            
            public const int mtrl_calendar_selection_frame = 2131231754;
            
            public const int mtrl_calendar_text_input_frame = 2131231755;
            
            public const int mtrl_calendar_year_selector_frame = 2131231756;
            
            public const int mtrl_card_checked_layer_id = 2131231757;
            
            public const int mtrl_child_content_container = 2131231758;
            
            public const int mtrl_internal_children_alpha_tag = 2131231759;
            
            public const int mtrl_motion_snapshot_view = 2131231760;
            
            public const int mtrl_picker_fullscreen = 2131231761;
            
            public const int mtrl_picker_header = 2131231762;
            
            public const int mtrl_picker_header_selection_text = 2131231763;
            
            public const int mtrl_picker_header_title_and_selection = 2131231764;
            
            public const int mtrl_picker_header_toggle = 2131231765;
            
            public const int mtrl_picker_text_input_date = 2131231766;
            
            public const int mtrl_picker_text_input_range_end = 2131231767;
            
            public const int mtrl_picker_text_input_range_start = 2131231768;
            
            public const int mtrl_picker_title_text = 2131231769;
            
            public const int mtrl_view_tag_bottom_padding = 2131231770;
            
            public const int multiply = 2131231771;
            
            public const int MvvmCrossTagId = 2131230756;
            
            public const int MvxBindingTagUnique = 2131230757;
            
            public const int myTripDetailsButton = 2131231772;
            
            public const int my_gear_fragment_add_gear_button = 2131231773;
            
            public const int my_gear_fragment_back_button = 2131231774;
            
            public const int my_gear_fragment_kayaks_container = 2131231775;
            
            public const int my_gear_fragment_kayaks_recycler_view = 2131231776;
            
            public const int my_gear_fragment_rod_combo_recycler_view = 2131231777;
            
            public const int my_gear_fragment_rod_combos_container = 2131231778;
            
            public const int my_gear_fragment_tackle_container = 2131231779;
            
            public const int my_gear_fragment_tackle_recycler_view = 2131231780;
            
            public const int my_gear_fragment_viewpager = 2131231781;
            
            public const int my_gear_fragment_viewpager_container = 2131231782;
            
            public const int my_gear_fragment_viewpager_tabbar = 2131231783;
            
            public const int my_gear_progress_indicator = 2131231784;
            
            public const int my_gear_rod_combo_category_item_cardview = 2131231785;
            
            public const int my_gear_rod_combo_category_item_items_container = 2131231786;
            
            public const int my_gear_rod_combo_category_item_name_textview = 2131231787;
            
            public const int my_gear_tackle_category_item_cardview = 2131231788;
            
            public const int my_gear_tackle_category_item_items_container = 2131231789;
            
            public const int my_gear_tackle_category_item_name_textview = 2131231790;
            
            public const int NameME = 2131230759;
            
            public const int nameTextView = 2131231791;
            
            public const int nav_controller_view_tag = 2131231792;
            
            public const int navigation_bar_item_icon_view = 2131231793;
            
            public const int navigation_bar_item_labels_group = 2131231794;
            
            public const int navigation_bar_item_large_label_view = 2131231795;
            
            public const int navigation_bar_item_small_label_view = 2131231796;
            
            public const int navigation_header_container = 2131231797;
            
            public const int nearest_water_activity_fragment_container = 2131231798;
            
            public const int nearest_water_fragment_back_button = 2131231799;
            
            public const int never = 2131231800;
            
            public const int neverCompleteToEnd = 2131231801;
            
            public const int neverCompleteToStart = 2131231802;
            
            public const int never_display = 2131231803;
            
            public const int NextButton = 2131230760;
            
            public const int NextButtonOutline = 2131230761;
            
            public const int noDataLabel = 2131231804;
            
            public const int noDataLayout = 2131231805;
            
            public const int none = 2131231809;
            
            public const int noPhotosText = 2131231806;
            
            public const int normal = 2131231810;
            
            public const int north = 2131231811;
            
            public const int noScroll = 2131231807;
            
            public const int noState = 2131231808;
            
            public const int NotesHeader = 2131230762;
            
            public const int notesInput = 2131231812;
            
            public const int notesListItem_date_text = 2131231814;
            
            public const int notesListItem_Header = 2131231813;
            
            public const int notesListItem_trip_name_text = 2131231815;
            
            public const int notesListViewRowItemName = 2131231816;
            
            public const int notesTripDistanceValue = 2131231817;
            
            public const int notesTripTimeValue = 2131231818;
            
            public const int notes_listView = 2131231819;
            
            public const int notification_background = 2131231820;
            
            public const int notification_main_column = 2131231821;
            
            public const int notification_main_column_container = 2131231822;
            
            public const int NO_DEBUG = 2131230758;
            
            public const int numTripCastsValue = 2131231823;
            
            public const int numTripCatchesValue = 2131231824;
            
            public const int numTripDistanceValue = 2131231825;
            
            public const int numTripSummaryCastsValue = 2131231826;
            
            public const int numTripSummaryCatchesValue = 2131231827;
            
            public const int numTripSummaryDistanceValue = 2131231828;
            
            public const int numTripSummaryPhotosValue = 2131231829;
            
            public const int numTripSummaryPinsValue = 2131231830;
            
            public const int numTripSummaryTimeValue = 2131231831;
            
            public const int numTripTimeValue = 2131231832;
            
            public const int off = 2131231833;
            
            public const int on = 2131231834;
            
            public const int onTouch = 2131231835;
            
            public const int open_graph = 2131231836;
            
            public const int outline = 2131231837;
            
            public const int outward = 2131231838;
            
            public const int oval = 2131231839;
            
            public const int overshoot = 2131231840;
            
            public const int packed = 2131231847;
            
            public const int pack_selector_empty_body = 2131231841;
            
            public const int pack_selector_empty_title = 2131231842;
            
            public const int pack_selector_header = 2131231843;
            
            public const int pack_selector_item_name = 2131231844;
            
            public const int pack_selector_item_switch = 2131231845;
            
            public const int pack_selector_listview = 2131231846;
            
            public const int page = 2131231848;
            
            public const int parallax = 2131231849;
            
            public const int parent = 2131231850;
            
            public const int parentPanel = 2131231851;
            
            public const int parentRelative = 2131231852;
            
            public const int parent_matrix = 2131231853;
            
            public const int password_toggle = 2131231854;
            
            public const int path = 2131231855;
            
            public const int pathRelative = 2131231856;
            
            public const int PauseButtonOutline = 2131230763;
            
            public const int peekHeight = 2131231857;
            
            public const int percent = 2131231858;
            
            public const int PhotoGrid = 2131230764;
            
            public const int photoImageView = 2131231859;
            
            public const int PhotosHeader = 2131230765;
            
            public const int photo_options_textview = 2131231860;
            
            public const int photo_view_close_button = 2131231861;
            
            public const int photo_view_imageview = 2131231862;
            
            public const int photo_view_toolbar = 2131231863;
            
            public const int picker_dialog_cancel_textview = 2131231864;
            
            public const int picker_dialog_recyclerview = 2131231865;
            
            public const int picker_item_textview = 2131231866;
            
            public const int pin = 2131231867;
            
            public const int pinButton = 2131231868;
            
            public const int pinDialogCustomBtn = 2131231869;
            
            public const int pinDialogHoneyHoleBtn = 2131231870;
            
            public const int pinDialogRockBtn = 2131231871;
            
            public const int pinDialogShelfBtn = 2131231872;
            
            public const int pinDialogStructureBtn = 2131231873;
            
            public const int pinDialogWeedbedBtn = 2131231874;
            
            public const int PinnedMaxThumb = 2131230766;
            
            public const int PinnedMinThumb = 2131230767;
            
            public const int pinTypeButton = 2131231875;
            
            public const int placePinButton = 2131231876;
            
            public const int PlayButtonOutline = 2131230768;
            
            public const int PlayPauseButton = 2131230769;
            
            public const int popular_gear_back_textview = 2131231877;
            
            public const int popular_gear_empty_state_container = 2131231878;
            
            public const int popular_gear_recycler_view = 2131231879;
            
            public const int popular_gear_swipe_layout = 2131231880;
            
            public const int popular_gear_toolbar = 2131231881;
            
            public const int position = 2131231882;
            
            public const int postLayout = 2131231883;
            
            public const int pressure_label = 2131231884;
            
            public const int pressure_layout = 2131231885;
            
            public const int pressure_value = 2131231886;
            
            public const int PreviousButton = 2131230770;
            
            public const int PreviousButtonOutline = 2131230771;
            
            public const int privacyButton = 2131231887;
            
            public const int privacyTextView = 2131231888;
            
            public const int product_onboarding_activity_fragment_container = 2131231889;
            
            public const int product_onboarding_background_imageview = 2131231890;
            
            public const int product_onboarding_close_button = 2131231891;
            
            public const int product_onboarding_container = 2131231892;
            
            public const int product_onboarding_outer_container = 2131231893;
            
            public const int profileHomeLayoutImage = 2131231894;
            
            public const int profile_Species_text = 2131231895;
            
            public const int profile_badges_content_view = 2131231896;
            
            public const int profile_badges_empty_view = 2131231897;
            
            public const int profile_badges_text = 2131231898;
            
            public const int profile_badges_view = 2131231899;
            
            public const int profile_bait_text = 2131231900;
            
            public const int profile_challenges_content_view = 2131231901;
            
            public const int profile_challenges_empty_view = 2131231902;
            
            public const int profile_challenges_text = 2131231903;
            
            public const int profile_challenges_view = 2131231904;
            
            public const int profile_empty_button_action = 2131231905;
            
            public const int profile_empty_content_text = 2131231906;
            
            public const int profile_empty_iconArea = 2131231907;
            
            public const int profile_empty_icon_image = 2131231908;
            
            public const int profile_empty_icon_text = 2131231909;
            
            public const int profile_empty_intro_text = 2131231910;
            
            public const int profile_empty_parent_layout = 2131231911;
            
            public const int profile_empty_title = 2131231912;
            
            public const int profile_fly_text = 2131231913;
            
            public const int profile_friend_handle_textview = 2131231914;
            
            public const int profile_friend_item_imageview = 2131231915;
            
            public const int profile_friend_name_textview = 2131231916;
            
            public const int profile_friends_content_view = 2131231917;
            
            public const int profile_friends_empty_view = 2131231918;
            
            public const int profile_friends_filter = 2131231919;
            
            public const int profile_friends_recyclerView = 2131231920;
            
            public const int profile_friends_searchbar = 2131231921;
            
            public const int profile_friends_sort = 2131231922;
            
            public const int profile_friends_view = 2131231923;
            
            public const int profile_header_catches_count = 2131231924;
            
            public const int profile_header_catches_count_label = 2131231925;
            
            public const int profile_header_cover_image = 2131231926;
            
            public const int profile_header_find_friends = 2131231927;
            
            public const int profile_header_friends_count = 2131231928;
            
            public const int profile_header_friends_count_label = 2131231929;
            
            public const int profile_header_profile_image = 2131231930;
            
            public const int profile_header_relationship = 2131231931;
            
            public const int profile_header_trips_count = 2131231932;
            
            public const int profile_header_trips_count_label = 2131231933;
            
            public const int profile_header_user_handle = 2131231934;
            
            public const int profile_header_user_name = 2131231935;
            
            public const int profile_header_view = 2131231936;
            
            public const int profile_image_view_image = 2131231937;
            
            public const int profile_lure_text = 2131231938;
            
            public const int profile_relationship = 2131231939;
            
            public const int profile_stats_content_view = 2131231940;
            
            public const int profile_stats_empty_view = 2131231941;
            
            public const int profile_stats_view = 2131231942;
            
            public const int profile_tabbar = 2131231943;
            
            public const int profile_view_live_item_left_text = 2131231944;
            
            public const int profile_view_live_item_right_text = 2131231945;
            
            public const int profile_viewpager = 2131231946;
            
            public const int progress_bar = 2131231947;
            
            public const int progress_circular = 2131231948;
            
            public const int progress_horizontal = 2131231949;
            
            public const int progressview = 2131231950;
            
            public const int ProgressLayout = 2131230772;
            
            public const int purchase_subscription_cancel_textview = 2131231951;
            
            public const int purchase_subscription_footer_about_subscriptions_textview = 2131231952;
            
            public const int purchase_subscription_footer_confirm_purchase_button = 2131231953;
            
            public const int purchase_subscription_footer_privacy_textview = 2131231954;
            
            public const int purchase_subscription_footer_restore_textview = 2131231955;
            
            public const int purchase_subscription_footer_terms_textview = 2131231956;
            
            public const int purchase_subscription_header_textview = 2131231957;
            
            public const int purchase_subscription_item_annual_checkbox = 2131231958;
            
            public const int purchase_subscription_item_annual_option_container = 2131231959;
            
            public const int purchase_subscription_item_annual_price_by_month_textview = 2131231960;
            
            public const int purchase_subscription_item_annual_price_by_year_textview = 2131231961;
            
            public const int purchase_subscription_item_description_textview = 2131231962;
            
            public const int purchase_subscription_recyclerview = 2131231963;
            
            public const int purchase_susbscription_item_color_stripe_view = 2131231964;
            
            public const int questionCircle = 2131231965;
            
            public const int radio = 2131231966;
            
            public const int ratio = 2131231967;
            
            public const int ratioLabel = 2131231968;
            
            public const int rectangle = 2131231969;
            
            public const int rectangles = 2131231970;
            
            public const int recycler_view = 2131231971;
            
            public const int reelChooserGearRatioDecimal = 2131231972;
            
            public const int reelChooserGearRatioLabel = 2131231973;
            
            public const int reelChooserGearRatioLayout = 2131231974;
            
            public const int reelChooserGearRatioNumber = 2131231975;
            
            public const int reelChooserLayoutAddReelButton = 2131231976;
            
            public const int reelChooserLayoutMatchingReelsText = 2131231977;
            
            public const int reelChooserLayoutTopTitle = 2131231978;
            
            public const int reelChooserModelEditText = 2131231979;
            
            public const int reelChooserSpinnerBrands = 2131231980;
            
            public const int reelChooserSpinnerTypes = 2131231981;
            
            public const int reelLineChooserGearTitle = 2131231982;
            
            public const int reelLineChooserLineBrandSpinner = 2131231983;
            
            public const int reelLineChooserLineText = 2131231984;
            
            public const int reelLineChooserLineTypeSpinner = 2131231985;
            
            public const int reelLineChooserPoundTestTitle = 2131231986;
            
            public const int reelLineChooserRatio1 = 2131231987;
            
            public const int reelLineChooserRatio2 = 2131231988;
            
            public const int reelLineChooserReelModelName = 2131231989;
            
            public const int reelLineChooserSaveButton = 2131231990;
            
            public const int reelLineChooserSpinnerBrands = 2131231991;
            
            public const int reelLineChooserTopTitle = 2131231992;
            
            public const int reelLinePoundTestEditText = 2131231993;
            
            public const int registerLayoutRegisterBtn = 2131231994;
            
            public const int relativeLayout = 2131231995;
            
            public const int requestItem = 2131231996;
            
            public const int request_user_feedback_back_button = 2131231997;
            
            public const int request_user_feedback_content_textview = 2131231998;
            
            public const int request_user_feedback_footer_container = 2131231999;
            
            public const int request_user_feedback_notes_edittext = 2131232000;
            
            public const int request_user_feedback_save_button = 2131232001;
            
            public const int request_user_feedback_toolbar = 2131232002;
            
            public const int restore_database_back_button = 2131232003;
            
            public const int reverseSawtooth = 2131232004;
            
            public const int RigButton = 2131230773;
            
            public const int RigChooserLineButton = 2131230774;
            
            public const int RigChooserReelButton = 2131230775;
            
            public const int RigChooserRodButton = 2131230776;
            
            public const int RigChooserSaveButton = 2131230777;
            
            public const int rigListLayoutAddRodButton = 2131232005;
            
            public const int rigListLayoutEmptyMessage = 2131232006;
            
            public const int rigListLayoutRigListView = 2131232007;
            
            public const int right = 2131232008;
            
            public const int rightArrow = 2131232009;
            
            public const int rightToLeft = 2131232010;
            
            public const int right_icon = 2131232011;
            
            public const int right_side = 2131232012;
            
            public const int right_toggle = 2131232013;
            
            public const int rodComboDetailsLine = 2131232014;
            
            public const int rodComboDetailsLineDetailsText = 2131232015;
            
            public const int rodComboDetailsLineLabel = 2131232016;
            
            public const int rodComboDetailsReelDetailsText = 2131232017;
            
            public const int rodComboDetailsReelLabel = 2131232018;
            
            public const int rodComboDetailsRodDetailsText = 2131232019;
            
            public const int rodComboDetailsRodLabel = 2131232020;
            
            public const int rodProfile_name_label = 2131232021;
            
            public const int rodProfile_name_layout = 2131232022;
            
            public const int rodProfile_name_value = 2131232023;
            
            public const int root = 2131232024;
            
            public const int rounded = 2131232025;
            
            public const int row_index_key = 2131232026;
            
            public const int saltWaterButton = 2131232027;
            
            public const int saltWaterSpeciesList = 2131232028;
            
            public const int satellite = 2131232029;
            
            public const int saveEndTripButton = 2131232030;
            
            public const int save_catch_fish = 2131232031;
            
            public const int save_non_transition_alpha = 2131232032;
            
            public const int save_overlay_view = 2131232033;
            
            public const int sawtooth = 2131232034;
            
            public const int scale = 2131232035;
            
            public const int screen = 2131232036;
            
            public const int scroll = 2131232037;
            
            public const int scrollable = 2131232042;
            
            public const int SCROLLER_ID = 2131230778;
            
            public const int scrollIndicatorDown = 2131232038;
            
            public const int scrollIndicatorUp = 2131232039;
            
            public const int scrollView = 2131232040;
            
            public const int scrollView1 = 2131232041;
            
            public const int search_badge = 2131232043;
            
            public const int search_bar = 2131232044;
            
            public const int search_button = 2131232045;
            
            public const int search_close_btn = 2131232046;
            
            public const int search_edit_frame = 2131232047;
            
            public const int search_gear_close_textview = 2131232048;
            
            public const int search_gear_recyclerView = 2131232049;
            
            public const int search_gear_searchbar = 2131232050;
            
            public const int search_gear_title_textview = 2131232051;
            
            public const int search_go_btn = 2131232052;
            
            public const int search_mag_icon = 2131232053;
            
            public const int search_plate = 2131232054;
            
            public const int search_src_text = 2131232055;
            
            public const int search_voice_btn = 2131232056;
            
            public const int secondLureImage = 2131232057;
            
            public const int secondLureLabel = 2131232058;
            
            public const int seekbar = 2131232059;
            
            public const int seekbar_value = 2131232060;
            
            public const int selectSpeciesListViewText = 2131232061;
            
            public const int SelectSpeciesMainContentView = 2131230784;
            
            public const int select_dialog_listview = 2131232062;
            
            public const int select_friend_handle_textview = 2131232063;
            
            public const int select_friend_item_imageview = 2131232064;
            
            public const int select_friend_name_textview = 2131232065;
            
            public const int select_gear_activity_fragment_container = 2131232066;
            
            public const int select_gear_clear_button = 2131232067;
            
            public const int select_gear_fragment_back_button = 2131232068;
            
            public const int select_gear_rod_combo_actioncontrol = 2131232069;
            
            public const int select_gear_save_button = 2131232070;
            
            public const int select_gear_tackle_actioncontrol = 2131232071;
            
            public const int select_gear_toolbar_container = 2131232072;
            
            public const int select_gear_wait_for_sync_container = 2131232073;
            
            public const int select_kayak_fragment_back_button = 2131232074;
            
            public const int select_kayak_fragment_empty_state_container = 2131232075;
            
            public const int select_kayak_progress_indicator = 2131232076;
            
            public const int select_kayak_recyclerview = 2131232077;
            
            public const int select_rod_combo_fragment_back_button = 2131232078;
            
            public const int select_rod_combo_fragment_empty_state_container = 2131232079;
            
            public const int select_rod_combo_progress_indicator = 2131232080;
            
            public const int select_rod_combo_recyclerview = 2131232081;
            
            public const int select_tackle_fragment_back_button = 2131232082;
            
            public const int select_tackle_fragment_empty_state_container = 2131232083;
            
            public const int select_tackle_progress_indicator = 2131232084;
            
            public const int select_tackle_recyclerview = 2131232085;
            
            public const int selected = 2131232086;
            
            public const int selection_type = 2131232087;
            
            public const int settings_back_textview = 2131232088;
            
            public const int settings_item_icon_imagview = 2131232089;
            
            public const int settings_item_subtitle_textview = 2131232090;
            
            public const int settings_item_title_textview = 2131232091;
            
            public const int settings_recyclerview = 2131232092;
            
            public const int settings_title_textview = 2131232093;
            
            public const int share_aslink_button = 2131232094;
            
            public const int share_emptystate_textview = 2131232095;
            
            public const int share_friends_recyclerview = 2131232096;
            
            public const int share_header = 2131232097;
            
            public const int share_on_facebook_button = 2131232098;
            
            public const int share_titletextview = 2131232099;
            
            public const int share_tofriends_button = 2131232100;
            
            public const int sharedValueSet = 2131232101;
            
            public const int sharedValueUnset = 2131232102;
            
            public const int shellcontent_appbar = 2131232103;
            
            public const int shellcontent_toolbar = 2131232104;
            
            public const int SHIFT = 2131230779;
            
            public const int shortcut = 2131232105;
            
            public const int showCustom = 2131232106;
            
            public const int showHome = 2131232107;
            
            public const int showTitle = 2131232108;
            
            public const int SHOW_ALL = 2131230780;
            
            public const int SHOW_PATH = 2131230781;
            
            public const int SHOW_PROGRESS = 2131230782;
            
            public const int signWithFacebookLayout = 2131232109;
            
            public const int signWithGoogleLayout = 2131232110;
            
            public const int signalLayout = 2131232111;
            
            public const int signal_txt = 2131232112;
            
            public const int sin = 2131232113;
            
            public const int skipCollapsed = 2131232114;
            
            public const int skipped = 2131232115;
            
            public const int slide = 2131232116;
            
            public const int SliderTrack = 2131230785;
            
            public const int SliderTrackOutline = 2131230786;
            
            public const int sliding_layout = 2131232117;
            
            public const int sliding_tabs = 2131232118;
            
            public const int small = 2131232119;
            
            public const int snackbar_action = 2131232120;
            
            public const int snackbar_text = 2131232121;
            
            public const int snap = 2131232122;
            
            public const int snapMargins = 2131232123;
            
            public const int south = 2131232124;
            
            public const int spacer = 2131232125;
            
            public const int special_effects_controller_view_tag = 2131232126;
            
            public const int species_ProfileListItem_Name = 2131232127;
            
            public const int species_checkmark = 2131232128;
            
            public const int species_label = 2131232129;
            
            public const int species_layout = 2131232130;
            
            public const int species_search_view = 2131232131;
            
            public const int species_value = 2131232132;
            
            public const int spinner = 2131232133;
            
            public const int spinner_group = 2131232134;
            
            public const int spinner_label = 2131232135;
            
            public const int spline = 2131232136;
            
            public const int split_action_bar = 2131232137;
            
            public const int spread = 2131232138;
            
            public const int spread_inside = 2131232139;
            
            public const int spring = 2131232140;
            
            public const int square = 2131232141;
            
            public const int src_atop = 2131232142;
            
            public const int src_in = 2131232143;
            
            public const int src_over = 2131232144;
            
            public const int standard = 2131232145;
            
            public const int start = 2131232146;
            
            public const int startHorizontal = 2131232147;
            
            public const int startPauseButton = 2131232148;
            
            public const int startToEnd = 2131232149;
            
            public const int startTripFlyButton = 2131232150;
            
            public const int startTripTackleFavCheckBox = 2131232151;
            
            public const int startTripTackleListViewRowDescription = 2131232152;
            
            public const int startTripTackleListViewRowDescription2 = 2131232153;
            
            public const int startTripTackleListViewRowItemHeader = 2131232154;
            
            public const int startTripTackleListViewRowItemImageView = 2131232155;
            
            public const int startTripTackleListViewRowItemName = 2131232156;
            
            public const int startTripTackleTabLayout = 2131232157;
            
            public const int startTripTackleViewPager = 2131232158;
            
            public const int startVertical = 2131232159;
            
            public const int start_trip_activity_fragment_container = 2131232160;
            
            public const int start_trip_add_kayak_button = 2131232161;
            
            public const int start_trip_back_button = 2131232162;
            
            public const int start_trip_connected_device_formcontrol = 2131232163;
            
            public const int start_trip_devices_recyclerview = 2131232164;
            
            public const int start_trip_gage_formcontrol = 2131232165;
            
            public const int start_trip_gear_formcontrol = 2131232166;
            
            public const int start_trip_kayaks_recyclerview = 2131232167;
            
            public const int start_trip_method_recyclerview = 2131232168;
            
            public const int start_trip_mode_item_check_textview = 2131232169;
            
            public const int start_trip_mode_item_glyph_background = 2131232170;
            
            public const int start_trip_mode_item_glyph_imageview = 2131232171;
            
            public const int start_trip_mode_item_mode_textview = 2131232172;
            
            public const int start_trip_mode_recyclerview = 2131232173;
            
            public const int start_trip_name_formcontrol = 2131232174;
            
            public const int start_trip_scrollview = 2131232175;
            
            public const int start_trip_start_button = 2131232176;
            
            public const int start_trip_toolbar = 2131232177;
            
            public const int start_trip_vessel_check_textview = 2131232178;
            
            public const int start_trip_vessel_imageview = 2131232179;
            
            public const int start_trip_vessel_item_background = 2131232180;
            
            public const int start_trip_vessel_item_name_textview = 2131232181;
            
            public const int starttripHeader = 2131232182;
            
            public const int staticLayout = 2131232183;
            
            public const int staticPostLayout = 2131232184;
            
            public const int statsCastsValue = 2131232185;
            
            public const int statsCatchesValue = 2131232186;
            
            public const int statsDistanceValue = 2131232187;
            
            public const int StatsHeader = 2131230787;
            
            public const int statsMPHValue = 2131232188;
            
            public const int statsRatioValue = 2131232189;
            
            public const int statsTripTimeValue = 2131232190;
            
            public const int statsWayPointsValue = 2131232191;
            
            public const int status_bar_latest_event_content = 2131232192;
            
            public const int stop = 2131232193;
            
            public const int stopButton = 2131232194;
            
            public const int streamflow_detail_deviation_value_textview = 2131232195;
            
            public const int streamflow_detail_flow_value_textview = 2131232196;
            
            public const int streamflow_detail_forecast_date_value_textview = 2131232197;
            
            public const int streamflow_detail_name_textview = 2131232198;
            
            public const int streamflow_detail_velocity_value_textview = 2131232199;
            
            public const int streamflow_details_close_textview = 2131232200;
            
            public const int stretch = 2131232201;
            
            public const int submenuarrow = 2131232202;
            
            public const int submit_area = 2131232203;
            
            public const int supportScrollUp = 2131232204;
            
            public const int switchWidget = 2131232205;
            
            public const int SYM = 2131230783;
            
            public const int tabMode = 2131232206;
            
            public const int tackleBoxBaitFragmentAddBaitButton = 2131232207;
            
            public const int tackleBoxBaitListView = 2131232208;
            
            public const int tackleBoxFlyFragmentAddFlyButton = 2131232209;
            
            public const int tackleBoxFlyListView = 2131232210;
            
            public const int tackleBoxLureFragmentAddLureButton = 2131232211;
            
            public const int tackleBoxLureListView = 2131232212;
            
            public const int tackleBoxRodProfileFragmentAddRodProfileButton = 2131232213;
            
            public const int tackleBoxRodProfileListView = 2131232214;
            
            public const int tackleBoxTabLayout = 2131232215;
            
            public const int TackleboxTabsLinearLayout = 2131230791;
            
            public const int tackleBoxViewPager = 2131232216;
            
            public const int TackleOrRodHeader = 2131230790;
            
            public const int tackleProfileListItem_Name = 2131232217;
            
            public const int tackleShopFavCheckBox = 2131232218;
            
            public const int tackleShopListViewRowDescription = 2131232219;
            
            public const int tackleShopListViewRowDescription2 = 2131232220;
            
            public const int tackleShopListViewRowItemHeader = 2131232221;
            
            public const int tackleShopListViewRowItemImageView = 2131232222;
            
            public const int tackleShopListViewRowItemName = 2131232223;
            
            public const int tackle_baitList_view = 2131232224;
            
            public const int tackle_flyList_view = 2131232225;
            
            public const int tackle_lureList_View = 2131232226;
            
            public const int tackle_speciesList_view = 2131232227;
            
            public const int tackleboxTabButtonBaitsButton = 2131232228;
            
            public const int tackleboxTabButtonFliesButton = 2131232229;
            
            public const int tackleboxTabButtonLureButton = 2131232230;
            
            public const int tackleboxTabButtonRodProfileButton = 2131232231;
            
            public const int tag_accessibility_actions = 2131232232;
            
            public const int tag_accessibility_clickable_spans = 2131232233;
            
            public const int tag_accessibility_heading = 2131232234;
            
            public const int tag_accessibility_pane_title = 2131232235;
            
            public const int tag_on_apply_window_listener = 2131232236;
            
            public const int tag_on_receive_content_listener = 2131232237;
            
            public const int tag_on_receive_content_mime_types = 2131232238;
            
            public const int tag_screen_reader_focusable = 2131232239;
            
            public const int tag_state_description = 2131232240;
            
            public const int tag_transition_group = 2131232241;
            
            public const int tag_unhandled_key_event_manager = 2131232242;
            
            public const int tag_unhandled_key_listeners = 2131232243;
            
            public const int tag_window_insets_animation_callback = 2131232244;
            
            public const int temperature_label = 2131232245;
            
            public const int temperature_layout = 2131232246;
            
            public const int temperature_value = 2131232247;
            
            public const int terrain = 2131232248;
            
            public const int test_checkbox_android_button_tint = 2131232249;
            
            public const int test_checkbox_app_button_tint = 2131232250;
            
            public const int test_radiobutton_android_button_tint = 2131232251;
            
            public const int test_radiobutton_app_button_tint = 2131232252;
            
            public const int text = 2131232253;
            
            public const int text2 = 2131232254;
            
            public const int textEnd = 2131232255;
            
            public const int textPasswordConfirm = 2131232256;
            
            public const int textSpacerNoButtons = 2131232257;
            
            public const int textSpacerNoTitle = 2131232258;
            
            public const int textStart = 2131232259;
            
            public const int textTop = 2131232260;
            
            public const int textView1 = 2131232261;
            
            public const int textView2 = 2131232262;
            
            public const int text_input_end_icon = 2131232263;
            
            public const int text_input_error_icon = 2131232264;
            
            public const int text_input_start_icon = 2131232265;
            
            public const int textinput_counter = 2131232266;
            
            public const int textinput_error = 2131232267;
            
            public const int textinput_helper_text = 2131232268;
            
            public const int textinput_placeholder = 2131232269;
            
            public const int textinput_prefix_text = 2131232270;
            
            public const int textinput_suffix_text = 2131232271;
            
            public const int textview = 2131232272;
            
            public const int thirdLureImage = 2131232273;
            
            public const int thirdLureLabel = 2131232274;
            
            public const int ThumbGuideStart = 2131230792;
            
            public const int Tickmarks = 2131230793;
            
            public const int tide_label = 2131232275;
            
            public const int tide_layout = 2131232276;
            
            public const int tide_value = 2131232277;
            
            public const int time = 2131232278;
            
            public const int timerDisplayTextNav = 2131232279;
            
            public const int timerNav = 2131232280;
            
            public const int times_txt = 2131232281;
            
            public const int TimeTextView = 2131230794;
            
            public const int tips_layout = 2131232282;
            
            public const int title = 2131232283;
            
            public const int titleDividerNoCustom = 2131232284;
            
            public const int title_template = 2131232285;
            
            public const int toggle = 2131232286;
            
            public const int toolbar = 2131232287;
            
            public const int toolkit_header = 2131232288;
            
            public const int toolkit_listView = 2131232289;
            
            public const int top = 2131232290;
            
            public const int topLureImage = 2131232291;
            
            public const int topLureLabel = 2131232292;
            
            public const int topPanel = 2131232293;
            
            public const int TOP_END = 2131230788;
            
            public const int TOP_START = 2131230789;
            
            public const int touch_outside = 2131232294;
            
            public const int tournament_group_recyclerview = 2131232295;
            
            public const int tournament_group_see_all_button = 2131232296;
            
            public const int tournament_item_profile_picture_imageview = 2131232297;
            
            public const int transitionToEnd = 2131232298;
            
            public const int transitionToStart = 2131232299;
            
            public const int transition_current_scene = 2131232300;
            
            public const int transition_layout_save = 2131232301;
            
            public const int transition_position = 2131232302;
            
            public const int transition_scene_layoutid_cache = 2131232303;
            
            public const int transition_transform = 2131232304;
            
            public const int triangle = 2131232305;
            
            public const int tripDetailsLayoutImage = 2131232306;
            
            public const int tripListItem_date_text = 2131232308;
            
            public const int tripListItem_Header = 2131232307;
            
            public const int tripListItem_location_text = 2131232309;
            
            public const int tripListItem_map_image_view = 2131232310;
            
            public const int tripListItem_trip_name_text = 2131232311;
            
            public const int tripSummaryImageView = 2131232312;
            
            public const int tripSummaryNotesText = 2131232313;
            
            public const int tripSummarySaveButton = 2131232314;
            
            public const int tripSummaryShareButton = 2131232315;
            
            public const int tripSummary_date_text = 2131232316;
            
            public const int tripSummary_trip_name_text = 2131232317;
            
            public const int tripTypeMethodName = 2131232318;
            
            public const int triptype_listView = 2131232359;
            
            public const int TripStateDisplayView = 2131230795;
            
            public const int trip_conditions_weather_item_empty_state_textview = 2131232319;
            
            public const int trip_conditions_weather_item_plotview = 2131232320;
            
            public const int trip_conditions_weather_item_progress_bar = 2131232321;
            
            public const int trip_details_appbar = 2131232322;
            
            public const int trip_details_back_textview = 2131232323;
            
            public const int trip_details_collapse_toolbar = 2131232324;
            
            public const int trip_details_full_map_button = 2131232325;
            
            public const int trip_details_gap_info_button = 2131232326;
            
            public const int trip_details_gear_container = 2131232327;
            
            public const int trip_details_gear_item_imageview = 2131232328;
            
            public const int trip_details_gear_item_name_textview = 2131232329;
            
            public const int trip_details_gear_recycler_view = 2131232330;
            
            public const int trip_details_map_container = 2131232331;
            
            public const int trip_details_mapview = 2131232332;
            
            public const int trip_details_photo_item_imageview = 2131232333;
            
            public const int trip_details_replay_button = 2131232334;
            
            public const int trip_details_share_textview = 2131232335;
            
            public const int trip_details_statistic_item_description = 2131232336;
            
            public const int trip_details_statistic_item_value = 2131232337;
            
            public const int trip_details_statistics_container = 2131232338;
            
            public const int trip_details_statistics_recycler_view = 2131232339;
            
            public const int trip_details_timelineview = 2131232340;
            
            public const int trip_details_title_textview = 2131232341;
            
            public const int trip_details_toolbar = 2131232342;
            
            public const int trip_details_trip_header_view = 2131232343;
            
            public const int trip_details_viewpager = 2131232344;
            
            public const int trip_details_viewpager_tabbar = 2131232345;
            
            public const int trip_details_waypoint_type_imageview = 2131232346;
            
            public const int trip_details_waypoints_container = 2131232347;
            
            public const int trip_details_waypoints_label_textview = 2131232348;
            
            public const int trip_details_waypoints_recycler_view = 2131232349;
            
            public const int trip_details_weather_container = 2131232350;
            
            public const int trip_details_weather_recycler_view = 2131232351;
            
            public const int trip_history_graph_item_graphview = 2131232352;
            
            public const int trip_history_graph_item_see_all_button = 2131232353;
            
            public const int trip_history_graph_stats_textview = 2131232354;
            
            public const int trip_item_trip_mode_imageview = 2131232355;
            
            public const int trip_mode_percentage_graph_item_graphview = 2131232356;
            
            public const int trip_replay_photo_item_imageview = 2131232357;
            
            public const int trip_replay_photo_view_imageview = 2131232358;
            
            public const int tutorial_buttonCamera = 2131232360;
            
            public const int tutorial_buttonCatch = 2131232361;
            
            public const int tutorial_buttonMapStyle = 2131232362;
            
            public const int tutorial_buttonStartStopTrip = 2131232363;
            
            public const int tutorial_buttonWrench = 2131232364;
            
            public const int tutorial_fish_map_drop_waypoint_button = 2131232365;
            
            public const int txtCastCount = 2131232366;
            
            public const int txtCatchesCount = 2131232367;
            
            public const int txtEmail = 2131232368;
            
            public const int txtEmailConfirm = 2131232369;
            
            public const int txtNotes = 2131232370;
            
            public const int txtPassword = 2131232371;
            
            public const int txtPinsCount = 2131232372;
            
            public const int txtUsername = 2131232373;
            
            public const int @unchecked = 2131232374;
            
            public const int underline = 2131232375;
            
            public const int uniform = 2131232376;
            
            public const int unknown = 2131232377;
            
            public const int unlabeled = 2131232378;
            
            public const int unsynced_data_fragment_back_button = 2131232379;
            
            public const int unsynced_data_fragment_listview = 2131232380;
            
            public const int unsynced_data_fragment_swipe_layout = 2131232381;
            
            public const int up = 2131232382;
            
            public const int updateFirmwareBtn = 2131232383;
            
            public const int upgradeNowButton = 2131232384;
            
            public const int useLogo = 2131232385;
            
            public const int user_badges_back_textview = 2131232386;
            
            public const int user_badges_swipe_layout = 2131232387;
            
            public const int user_badges_title_textview = 2131232388;
            
            public const int user_badges_toolbar = 2131232389;
            
            public const int user_badges_view_recycler_view = 2131232390;
            
            public const int user_challenge_details_view_container = 2131232391;
            
            public const int user_kayak_item_imageview = 2131232392;
            
            public const int user_kayak_item_mods_textview = 2131232393;
            
            public const int user_kayak_item_name_textview = 2131232394;
            
            public const int user_kayak_item_paddles_textview = 2131232395;
            
            public const int user_kayak_item_pfd_textview = 2131232396;
            
            public const int user_profile_appbar = 2131232397;
            
            public const int user_profile_back_textview = 2131232398;
            
            public const int user_profile_collapse_toolbar = 2131232399;
            
            public const int user_profile_header_handle_textview = 2131232400;
            
            public const int user_profile_header_name_textview = 2131232401;
            
            public const int user_profile_header_settings_textview = 2131232402;
            
            public const int user_profile_profile_pic_imageview = 2131232403;
            
            public const int user_profile_settings_textview = 2131232404;
            
            public const int user_profile_title_textview = 2131232405;
            
            public const int user_profile_toolbar = 2131232406;
            
            public const int user_statistics_back_textview = 2131232407;
            
            public const int user_statistics_swipe_layout = 2131232408;
            
            public const int user_statistics_title_textview = 2131232409;
            
            public const int user_statistics_toolbar = 2131232410;
            
            public const int user_statistics_view_recycler_view = 2131232411;
            
            public const int usgs_gage_detail_data_source_textview = 2131232412;
            
            public const int usgs_gage_detail_flow_value_textview = 2131232413;
            
            public const int usgs_gage_detail_graph_image_progress_indicator = 2131232414;
            
            public const int usgs_gage_detail_graph_imageview = 2131232415;
            
            public const int usgs_gage_detail_height_value_textview = 2131232416;
            
            public const int usgs_gage_detail_last_updated_value_textview = 2131232417;
            
            public const int usgs_gage_detail_more_info_arrow_textview = 2131232418;
            
            public const int usgs_gage_detail_more_info_container = 2131232419;
            
            public const int usgs_gage_detail_name_textview = 2131232420;
            
            public const int usgs_gage_detail_no_graph_textview = 2131232421;
            
            public const int usgs_gage_details_close_textview = 2131232422;
            
            public const int versionText = 2131232423;
            
            public const int vertical_only = 2131232424;
            
            public const int view_offset_helper = 2131232425;
            
            public const int view_transition = 2131232426;
            
            public const int view_tree_lifecycle_owner = 2131232427;
            
            public const int view_tree_saved_state_registry_owner = 2131232428;
            
            public const int view_tree_view_model_store_owner = 2131232429;
            
            public const int viewsContainerDebug1 = 2131232430;
            
            public const int viewsContainerDebug2 = 2131232431;
            
            public const int viewsContainerDebug3 = 2131232432;
            
            public const int viewsContainerLevel1 = 2131232433;
            
            public const int virtual_rod_model_item_check_imageview = 2131232434;
            
            public const int virtual_rod_model_item_textview = 2131232435;
            
            public const int virtual_rod_model_number_textview = 2131232436;
            
            public const int virtual_rod_model_recyclerview = 2131232437;
            
            public const int visible = 2131232438;
            
            public const int visible_removing_fragment_view_tag = 2131232439;
            
            public const int volume_item_container = 2131232440;
            
            public const int waterDataListView = 2131232441;
            
            public const int waterGageDataListView = 2131232442;
            
            public const int waterGageSelection = 2131232443;
            
            public const int waterSourceCurrentLocation = 2131232444;
            
            public const int water_conditions_back_button = 2131232445;
            
            public const int waypoint_details_close_textview = 2131232446;
            
            public const int waypoint_details_date_textview = 2131232447;
            
            public const int waypoint_details_edit_container = 2131232448;
            
            public const int waypoint_details_edit_glyph_textview = 2131232449;
            
            public const int waypoint_details_latitude_textview = 2131232450;
            
            public const int waypoint_details_longitude_textview = 2131232451;
            
            public const int waypoint_details_notes_edittext = 2131232452;
            
            public const int waypoint_details_owner_options_container = 2131232453;
            
            public const int waypoint_details_photo_control = 2131232454;
            
            public const int waypoint_details_pinned_switch = 2131232455;
            
            public const int waypoint_details_remove_container = 2131232456;
            
            public const int waypoint_details_remove_glyph_textview = 2131232457;
            
            public const int waypoint_details_share_container = 2131232458;
            
            public const int waypoint_details_share_glyph_textview = 2131232459;
            
            public const int waypoint_details_trip_container = 2131232460;
            
            public const int waypoint_details_trip_name_textview = 2131232461;
            
            public const int waypoint_details_trip_name_textview_drilldown = 2131232462;
            
            public const int waypoint_details_type_textview = 2131232463;
            
            public const int waypoint_selector_title_textview = 2131232464;
            
            public const int waypoint_type_selector_listview = 2131232465;
            
            public const int weatherCurrentLinearPressure = 2131232466;
            
            public const int weatherCurrentLinearWind = 2131232467;
            
            public const int weatherCurrentMoonImage = 2131232468;
            
            public const int weatherCurrentMoonText = 2131232469;
            
            public const int weatherCurrentPressureImage = 2131232470;
            
            public const int weatherCurrentPressureTrend = 2131232471;
            
            public const int weatherCurrentWindDirectionTxt = 2131232472;
            
            public const int weatherCurrentWindImage = 2131232473;
            
            public const int weatherCurrentWindSpeedTxt = 2131232474;
            
            public const int weatherFrame = 2131232475;
            
            public const int weatherHeader = 2131232476;
            
            public const int weatherHourlyBarometerTxt = 2131232477;
            
            public const int weatherHourlyCurrentImage = 2131232478;
            
            public const int weatherHourlyCurrentLocation = 2131232479;
            
            public const int weatherHourlyCurrentPrecipImage = 2131232480;
            
            public const int weatherHourlyCurrentPrecipTxt = 2131232481;
            
            public const int weatherHourlyCurrentSummary = 2131232482;
            
            public const int weatherHourlyCurrentTemperature = 2131232483;
            
            public const int weatherHourlyImage = 2131232484;
            
            public const int weatherHourlyLinearWind = 2131232485;
            
            public const int weatherHourlyListView = 2131232486;
            
            public const int weatherHourlyTemperatureTxt = 2131232487;
            
            public const int weatherHourlyTimeTxt = 2131232488;
            
            public const int weatherHourlyWindDirectionTxt = 2131232489;
            
            public const int weatherHourlyWindImage = 2131232490;
            
            public const int weatherHourlyWindSpeedTxt = 2131232491;
            
            public const int weatherImage = 2131232492;
            
            public const int weatherLinearMoon = 2131232493;
            
            public const int weatherListItemLayout = 2131232494;
            
            public const int weather_label = 2131232495;
            
            public const int webView = 2131232496;
            
            public const int webview = 2131232497;
            
            public const int weight_label = 2131232498;
            
            public const int weight_layout = 2131232499;
            
            public const int weight_value = 2131232500;
            
            public const int west = 2131232501;
            
            public const int wide = 2131232502;
            
            public const int wind_label = 2131232503;
            
            public const int wind_layout = 2131232504;
            
            public const int wind_value = 2131232505;
            
            public const int withText = 2131232506;
            
            public const int withinBounds = 2131232507;
            
            public const int wrap = 2131232508;
            
            public const int wrap_content = 2131232509;
            
            public const int wrap_content_constrained = 2131232510;
            
            public const int x_left = 2131232511;
            
            public const int x_right = 2131232512;
            
            public const int xamarin_forms_layout = 2131232513;
            
            public const int zero_corner_chip = 2131232514;
        }
    }
}
#pragma warning restore 1591
