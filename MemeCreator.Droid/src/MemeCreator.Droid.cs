#pragma warning disable 1591

namespace MemeCreator.Droid
{
	public partial class Resource
	{
		
		/// <summary>
		/// Holds one int constant per layout resource name. Callers reference a member such as
		/// Resource.Layout.month instead of writing the number, so renaming or reordering entries
		/// here changes every caller that is compiled against them.
		/// </summary>
		public class Layout
		{
			
			/// <summary>
			/// This and the next two constants hold -1 instead of a value with an aapt comment.
			/// None of the entries with aapt values below uses these three names, so code that asks
			/// for one of these names gets -1 as its id.
			/// </summary>
			public const int mr_media_route_chooser_dialog = -1;
			
			public const int mr_media_route_controller_material_dialog_b = -1;
			
			/// <summary>
			/// After this last -1 entry, every Layout constant carries an aapt comment giving its
			/// value in hex, and the decimal constant equals that hex. For example,
			/// calendar_pager_layout has 0x7f030019, which is 2130903040 (0x7f030000) plus 0x19
			/// (25), giving 2130903065. The values rise by exactly one per entry in declaration
			/// order, from abc_action_bar_title_item at 2130903040 to week at 2130903105.
			/// </summary>
			public const int mr_media_route_list_item = -1;
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_button_bar_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_alert_dialog_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_dialog_title_material = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_expanded_menu_layout = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_checkbox = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_icon = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_layout = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_list_menu_item_radio = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_popup_menu_item_layout = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_content_include = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_simple_overlay_action_mode = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_screen_toolbar = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_dropdown_item_icons_2line = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_search_view = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_select_dialog_material = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int calendar_pager_layout = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int calendar_picker = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int design_bottom_sheet_dialog = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int design_layout_snackbar = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int design_layout_snackbar_include = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int design_layout_tab_icon = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int design_layout_tab_text = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int design_menu_item_action_area = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int design_navigation_item = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int design_navigation_item_header = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int design_navigation_item_separator = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int design_navigation_item_subheader = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int design_navigation_menu = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int design_navigation_menu_item = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int dialog = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int hockeyapp_activity_expiry_info = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int hockeyapp_activity_feedback = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int hockeyapp_activity_login = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int hockeyapp_activity_update = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int hockeyapp_fragment_update = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int hockeyapp_view_feedback_message = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int month = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int mr_chooser_dialog = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int mr_chooser_list_item = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int mr_controller_material_dialog_b = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int mr_controller_volume_item = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int mr_playback_control = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int mr_volume_control = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int notification_media_action = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int notification_media_cancel_action = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int notification_template_big_media = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int notification_template_big_media_narrow = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int notification_template_lines = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int notification_template_media = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int notification_template_part_chronometer = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int notification_template_part_time = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int select_dialog_item_material = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int select_dialog_multichoice_material = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int select_dialog_singlechoice_material = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int support_simple_spinner_dropdown_item = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int week = 2130903105;
			
			/// <summary>
			/// The runtime runs this static constructor at most once, before the first use of
			/// Layout that needs type initialization. Reading one of the const fields does not
			/// count as such a use, because the compiler has already replaced the field with its
			/// literal value.
			/// </summary>
			static Layout()
			{
				// Hands control to the Xamarin.Android runtime's resource id manager. Whatever
				// that call updates, it cannot reassign the const fields of this class, because
				// their values were fixed when the code was compiled.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Being private and empty, this constructor stops any other code from creating a
			/// Layout instance, so the class serves only as a namespace for its constants.
			/// </summary>
			private Layout()
			{
			}
		}
		
		/// <summary>
		/// Holds one int constant per string resource name. Inside Resource, the unqualified name
		/// String refers to this nested class rather than System.String, so code placed within
		/// Resource needs the lowercase keyword string or System.String for text.
		/// </summary>
		public class String
		{
			
			/// <summary>
			/// This constant and the eleven after it hold -1. The first three repeat the -1 names
			/// in Layout; because the two sets sit in different nested classes, the names do not
			/// clash. Code that uses these names gets -1, while the mr_controller_* and
			/// mr_chooser_* constants further down carry real values.
			/// </summary>
			public const int mr_media_route_chooser_dialog = -1;
			
			public const int mr_media_route_controller_material_dialog_b = -1;
			
			public const int mr_media_route_list_item = -1;
			
			public const int mr_media_route_button_content_description = -1;
			
			public const int mr_media_route_chooser_searching = -1;
			
			public const int mr_media_route_chooser_title = -1;
			
			public const int mr_media_route_controller_disconnect = -1;
			
			public const int mr_media_route_controller_no_info_available = -1;
			
			public const int mr_media_route_controller_pause = -1;
			
			public const int mr_media_route_controller_play = -1;
			
			public const int mr_media_route_controller_settings_description = -1;
			
			public const int mr_media_route_controller_stop = -1;
			
			/// <summary>
			/// Unlike Layout, String has no aapt comments, and its values are not in declaration
			/// order. AppName holds 2131165303, the largest value in this class, yet it comes
			/// first. Look up an id by name, never by its position. The values with ids span
			/// 2131165184 to 2131165303.
			/// </summary>
			public const int AppName = 2131165303;
			
			public const int ApplicationName = 2131165226;
			
			/// <summary>
			/// Hello (2131165225) and ApplicationName (2131165226) are adjacent ids, but they
			/// appear here in the reverse order of their values, because declaration follows the
			/// names and not the numbers.
			/// </summary>
			public const int Hello = 2131165225;
			
			/// <summary>
			/// The abc_* block runs from 2131165202 here to 2131165220 at
			/// abc_toolbar_collapse_description, rising by one per entry in declaration order.
			/// status_bar_notification_info_overflow (2131165221) and
			/// appbar_scrolling_view_behavior (2131165222) continue that run, even though they are
			/// declared far apart.
			/// </summary>
			public const int abc_action_bar_home_description = 2131165202;
			
			public const int abc_action_bar_home_description_format = 2131165203;
			
			public const int abc_action_bar_home_subtitle_description_format = 2131165204;
			
			public const int abc_action_bar_up_description = 2131165205;
			
			public const int abc_action_menu_overflow_description = 2131165206;
			
			public const int abc_action_mode_done = 2131165207;
			
			public const int abc_activity_chooser_view_see_all = 2131165208;
			
			public const int abc_activitychooserview_choose_application = 2131165209;
			
			public const int abc_capital_off = 2131165210;
			
			public const int abc_capital_on = 2131165211;
			
			public const int abc_search_hint = 2131165212;
			
			public const int abc_searchview_description_clear = 2131165213;
			
			public const int abc_searchview_description_query = 2131165214;
			
			public const int abc_searchview_description_search = 2131165215;
			
			public const int abc_searchview_description_submit = 2131165216;
			
			public const int abc_searchview_description_voice = 2131165217;
			
			public const int abc_shareactionprovider_share_with = 2131165218;
			
			public const int abc_shareactionprovider_share_with_application = 2131165219;
			
			public const int abc_toolbar_collapse_description = 2131165220;
			
			public const int appbar_scrolling_view_behavior = 2131165222;
			
			public const int auth_google_play_services_client_facebook_display_name = 2131165185;
			
			/// <summary>
			/// This constant holds 2131165184, the smallest id in the class, and the one above it
			/// holds 2131165185. They sit mid-list only because of where their names fall
			/// alphabetically.
			/// </summary>
			public const int auth_google_play_services_client_google_display_name = 2131165184;
			
			public const int bottom_sheet_behavior = 2131165223;
			
			public const int character_counter_pattern = 2131165224;
			
			public const int common_google_play_services_unknown_issue = 2131165186;
			
			/// <summary>
			/// day_name_format (2131165228) and full_date_format (2131165231) share a range with
			/// invalid_date (2131165229), library_name (2131165227) and month_name_format
			/// (2131165230), which are declared much later. Together the five fill 2131165227
			/// through 2131165231.
			/// </summary>
			public const int day_name_format = 2131165228;
			
			public const int full_date_format = 2131165231;
			
			/// <summary>
			/// The hockeyapp_* block is consecutive in declaration order, from 2131165232 here to
			/// 2131165302 at hockeyapp_update_version_details_label: 71 entries, each one greater
			/// than the last. AppName's 2131165303 comes straight after the last one.
			/// </summary>
			public const int hockeyapp_crash_dialog_app_name_fallback = 2131165232;
			
			public const int hockeyapp_crash_dialog_message = 2131165233;
			
			public const int hockeyapp_crash_dialog_negative_button = 2131165234;
			
			public const int hockeyapp_crash_dialog_neutral_button = 2131165235;
			
			public const int hockeyapp_crash_dialog_positive_button = 2131165236;
			
			public const int hockeyapp_crash_dialog_title = 2131165237;
			
			public const int hockeyapp_dialog_error_message = 2131165238;
			
			public const int hockeyapp_dialog_error_title = 2131165239;
			
			public const int hockeyapp_dialog_negative_button = 2131165240;
			
			public const int hockeyapp_dialog_positive_button = 2131165241;
			
			public const int hockeyapp_download_failed_dialog_message = 2131165242;
			
			public const int hockeyapp_download_failed_dialog_negative_button = 2131165243;
			
			public const int hockeyapp_download_failed_dialog_positive_button = 2131165244;
			
			public const int hockeyapp_download_failed_dialog_title = 2131165245;
			
			public const int hockeyapp_error_no_network_message = 2131165246;
			
			public const int hockeyapp_expiry_info_text = 2131165247;
			
			public const int hockeyapp_expiry_info_title = 2131165248;
			
			public const int hockeyapp_feedback_attach_file = 2131165249;
			
			public const int hockeyapp_feedback_attach_picture = 2131165250;
			
			public const int hockeyapp_feedback_attachment_button_text = 2131165251;
			
			public const int hockeyapp_feedback_attachment_error = 2131165252;
			
			public const int hockeyapp_feedback_attachment_loading = 2131165253;
			
			public const int hockeyapp_feedback_email_hint = 2131165254;
			
			public const int hockeyapp_feedback_failed_text = 2131165255;
			
			public const int hockeyapp_feedback_failed_title = 2131165256;
			
			public const int hockeyapp_feedback_fetching_feedback_text = 2131165257;
			
			public const int hockeyapp_feedback_generic_error = 2131165258;
			
			public const int hockeyapp_feedback_last_updated_text = 2131165259;
			
			public const int hockeyapp_feedback_max_attachments_allowed = 2131165260;
			
			public const int hockeyapp_feedback_message_hint = 2131165261;
			
			public const int hockeyapp_feedback_name_hint = 2131165262;
			
			public const int hockeyapp_feedback_refresh_button_text = 2131165263;
			
			public const int hockeyapp_feedback_response_button_text = 2131165264;
			
			public const int hockeyapp_feedback_select_file = 2131165265;
			
			public const int hockeyapp_feedback_select_picture = 2131165266;
			
			public const int hockeyapp_feedback_send_button_text = 2131165267;
			
			public const int hockeyapp_feedback_send_generic_error = 2131165268;
			
			public const int hockeyapp_feedback_send_network_error = 2131165269;
			
			public const int hockeyapp_feedback_sending_feedback_text = 2131165270;
			
			public const int hockeyapp_feedback_subject_hint = 2131165271;
			
			public const int hockeyapp_feedback_title = 2131165272;
			
			public const int hockeyapp_feedback_validate_email_empty = 2131165273;
			
			public const int hockeyapp_feedback_validate_email_error = 2131165274;
			
			public const int hockeyapp_feedback_validate_name_error = 2131165275;
			
			public const int hockeyapp_feedback_validate_subject_error = 2131165276;
			
			public const int hockeyapp_feedback_validate_text_error = 2131165277;
			
			public const int hockeyapp_login_email_hint = 2131165278;
			
			public const int hockeyapp_login_headline_text = 2131165279;
			
			public const int hockeyapp_login_headline_text_email_only = 2131165280;
			
			public const int hockeyapp_login_login_button_text = 2131165281;
			
			public const int hockeyapp_login_missing_credentials_toast = 2131165282;
			
			public const int hockeyapp_login_password_hint = 2131165283;
			
			public const int hockeyapp_paint_dialog_message = 2131165284;
			
			public const int hockeyapp_paint_dialog_negative_button = 2131165285;
			
			public const int hockeyapp_paint_dialog_neutral_button = 2131165286;
			
			public const int hockeyapp_paint_dialog_positive_button = 2131165287;
			
			public const int hockeyapp_paint_indicator_toast = 2131165288;
			
			public const int hockeyapp_paint_menu_clear = 2131165289;
			
			public const int hockeyapp_paint_menu_save = 2131165290;
			
			public const int hockeyapp_paint_menu_undo = 2131165291;
			
			public const int hockeyapp_permission_dialog_negative_button = 2131165292;
			
			public const int hockeyapp_permission_dialog_positive_button = 2131165293;
			
			public const int hockeyapp_permission_update_message = 2131165294;
			
			public const int hockeyapp_permission_update_title = 2131165295;
			
			public const int hockeyapp_update_button = 2131165296;
			
			public const int hockeyapp_update_dialog_message = 2131165297;
			
			public const int hockeyapp_update_dialog_negative_button = 2131165298;
			
			public const int hockeyapp_update_dialog_positive_button = 2131165299;
			
			public const int hockeyapp_update_dialog_title = 2131165300;
			
			public const int hockeyapp_update_mandatory_toast = 2131165301;
			
			public const int hockeyapp_update_version_details_label = 2131165302;
			
			public const int invalid_date = 2131165229;
			
			public const int library_name = 2131165227;
			
			public const int month_name_format = 2131165230;
			
			/// <summary>
			/// The mr_* constants from here to mr_user_route_category_name run from 2131165187 to
			/// 2131165201, one apart in declaration order. For comparison, mr_controller_pause here
			/// resolves to 2131165197, while mr_media_route_controller_pause above resolves to -1.
			/// </summary>
			public const int mr_button_content_description = 2131165187;
			
			public const int mr_chooser_searching = 2131165188;
			
			public const int mr_chooser_title = 2131165189;
			
			public const int mr_controller_casting_screen = 2131165190;
			
			public const int mr_controller_close_description = 2131165191;
			
			public const int mr_controller_collapse_group = 2131165192;
			
			public const int mr_controller_disconnect = 2131165193;
			
			public const int mr_controller_expand_group = 2131165194;
			
			public const int mr_controller_no_info_available = 2131165195;
			
			public const int mr_controller_no_media_selected = 2131165196;
			
			public const int mr_controller_pause = 2131165197;
			
			public const int mr_controller_play = 2131165198;
			
			public const int mr_controller_stop = 2131165199;
			
			public const int mr_system_route_name = 2131165200;
			
			public const int mr_user_route_category_name = 2131165201;
			
			/// <summary>
			/// Its value, 2131165221, falls between abc_toolbar_collapse_description (2131165220)
			/// and appbar_scrolling_view_behavior (2131165222), even though it is the last constant
			/// declared.
			/// </summary>
			public const int status_bar_notification_info_overflow = 2131165221;
			
			/// <summary>
			/// String has its own once-only type initializer, separate from the one in Layout.
			/// Using one class does not by itself trigger the other's initializer, and reading a
			/// const field triggers neither.
			/// </summary>
			static String()
			{
				// This makes the same runtime call as the Layout initializer. As there, the const
				// values above stay as compiled, whatever the call does.
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// Private and empty, so String can never be instantiated. Outside code reaches its ids
			/// only as Resource.String.Name.
			/// </summary>
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
