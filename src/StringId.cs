/// <summary>
/// Defines the text lookup keys as string constants, each value spelled exactly like its field
/// name, so a key reads the same in code as in any text table. The class has no state and no
/// methods. The section comments group keys by the screen or feature that shows them, though some
/// keys sit elsewhere. Because the fields are const, each use is copied into the calling code at
/// compile time. A changed value therefore reaches a caller only once that caller is rebuilt, while
/// renaming a field alone leaves the key text unchanged. Nothing here checks that a value has a
/// matching text entry.
/// </summary>
public static class StringId
{
    // game
    public const string main_battle_btn = "main_battle_btn";

    //dungeon popup
    public const string dungeon_popup_title = "dungeon_popup_title";
    /// <summary>
    /// Dungeon popup keys share the dungeon_popup_ prefix. The boss keys use a separate
    /// dungeon_boss prefix further down, so a search for dungeon_popup_ does not find them.
    /// </summary>
    public const string dungeon_popup_reward = "dungeon_popup_reward";
    public const string dungeon_popup_enter_btn = "dungeon_popup_enter_btn";
    public const string dungeon_popup_cancel_btn = "dungeon_popup_cancel_btn";

    //soultower popup
    public const string soultower_popup_title = "soultower_popup_title";
    /// <summary>
    /// Tower keys here are prefixed soultower_, while the tower enums are named TowerFloorState and
    /// TowerFloorType. A search for one spelling misses the other.
    /// </summary>
    public const string soultower_popup_clear_all_floor = "soultower_popup_clear_all_floor";
    public const string soultower_popup_unlock_condition = "soultower_popup_unlock_condition";
    public const string soultower_popup_enter_btn = "soultower_popup_enter_btn";
    public const string soultower_popup_n_floor = "soultower_popup_n_floor";
    public const string soultower_popup_received_reward = "soultower_popup_received_reward";

    //pub popup
    public const string pub_popup_title = "pub_popup_title";
    /// <summary>
    /// The three tab keys, scroll, pet and artifact, are each followed below by their own key
    /// block, in the same order as these tab keys.
    /// </summary>
    public const string pub_popup_tab_scroll = "pub_popup_tab_scroll";
    public const string pub_popup_tab_pet = "pub_popup_tab_pet";
    public const string pub_popup_tab_artifact = "pub_popup_tab_artifact";

    /// <summary>
    /// Scroll keys pair by suffix: scroll_name_heal goes with scroll_description_heal, and the same
    /// holds for meteor. scroll_description without a suffix is a separate key. Give a new scroll
    /// both a name and a description key with the same suffix.
    /// </summary>
    public const string scroll_description = "scroll_description";
    public const string scroll_name_heal = "scroll_name_heal";
    public const string scroll_name_meteor = "scroll_name_meteor";
    public const string scroll_description_heal = "scroll_description_heal";
    public const string scroll_description_meteor = "scroll_description_meteor";
    public const string scroll_no_more_purchase = "scroll_no_more_purchase";

    /// <summary>
    /// Pet names come in two families of three, target1 to target3 and splash1 to splash3. Each
    /// family has only one description key, pet_target_description or pet_splash_description, so
    /// there are six name keys but two description keys.
    /// </summary>
    public const string pet_description = "pet_description";
    public const string pet_name_target1 = "pet_name_target1";
    public const string pet_name_target2 = "pet_name_target2";
    public const string pet_name_target3 = "pet_name_target3";
    public const string pet_name_splash1 = "pet_name_splash1";
    public const string pet_name_splash2 = "pet_name_splash2";
    public const string pet_name_splash3 = "pet_name_splash3";
    public const string pet_target_description = "pet_target_description";
    public const string pet_splash_description = "pet_splash_description";
    public const string pet_buy_question = "pet_buy_question";
    public const string pet_buy_success = "pet_buy_success";
    public const string pet_upgrade_success = "pet_upgrade_success";

    /// <summary>
    /// There are three artifact names and three descriptions, paired by the same suffix:
    /// boss_hp_down, boss_damage_down and hero_attack_speed_up. The buy question and buy success
    /// keys follow the same pattern as the pet ones.
    /// </summary>
    public const string artifact_description = "artifact_description";
    public const string artifact_name_boss_hp_down = "artifact_name_boss_hp_down";
    public const string artifact_name_boss_damage_down = "artifact_name_boss_damage_down";
    public const string artifact_name_hero_attack_speed_up = "artifact_name_hero_attack_speed_up";
    public const string artifact_description_boss_hp_down = "artifact_description_boss_hp_down";
    public const string artifact_description_boss_damage_down = "artifact_description_boss_damage_down";
    public const string artifact_description_hero_attack_speed_up = "artifact_description_hero_attack_speed_up";
    public const string artifact_buy_question = "artifact_buy_question";
    public const string artifact_buy_success = "artifact_buy_success";

    //hero popup
    public const string hero_popup_title = "hero_popup_title";

    /// <summary>
    /// There are nine spec keys, while the stat tab below has only four (damage, hp, dodge, gold)
    /// and the equipment tab has ten item keys. The three lists use different prefixes and are not
    /// interchangeable.
    /// </summary>
    public const string spec_damage = "spec_damage";
    public const string spec_skill = "spec_skill";
    public const string spec_critical = "spec_critical";
    public const string spec_hp = "spec_hp";
    public const string spec_dodge = "spec_dodge";
    public const string spec_defense = "spec_defense";
    public const string spec_bloodsucking = "spec_bloodsucking";
    public const string spec_shield = "spec_shield";
    public const string spec_gold = "spec_gold";

    //hero tab
    public const string hero_popup_tab_stat = "hero_popup_tab_stat";
    /// <summary>
    /// The tab keys run in the order stat, equipment, skin, which is also the order of the three
    /// tab groups that follow.
    /// </summary>
    public const string hero_popup_tab_equipment = "hero_popup_tab_equipment";
    public const string hero_popup_tab_skin = "hero_popup_tab_skin";

    //stat tab
    public const string stat_damage = "stat_damage";
    public const string stat_hp = "stat_hp";
    public const string stat_dodge = "stat_dodge";
    public const string stat_gold = "stat_gold";
    public const string stat_upgrade_postfix = "stat_upgrade_postfix";

    //equipment tab
    public const string item_damage = "item_damage";
    public const string item_skill = "item_skill";
    /// <summary>
    /// Item keys use camelCase suffixes such as criticalDamage, bonusHp and recoveryPerSec, unlike
    /// the snake_case elsewhere. C# string equality is case-sensitive by default, so the exact
    /// casing is part of the key.
    /// </summary>
    public const string item_criticalDamage = "item_criticalDamage";
    public const string item_criticalProbability = "item_criticalProbability";
    public const string item_defense = "item_defense";
    public const string item_bonusHp = "item_bonusHp";
    public const string item_shieldHp = "item_shieldHp";
    public const string item_recoveryPerSec = "item_recoveryPerSec";
    public const string item_bonusGold = "item_bonusGold";
    public const string item_bloodsucking = "item_bloodsucking";
    /// <summary>
    /// This key keeps the hero_popup_ prefix although it sits in the equipment group. Keys
    /// containing floating are spread across groups: shop_popup_floating_max_gold,
    /// game_floating_miss and the common_floating_ set.
    /// </summary>
    public const string hero_popup_floating_no_more_item = "hero_popup_floating_no_more_item";

    //skin tab
    public const string skin_total_holding_effect = "skin_total_holding_effect";
    public const string skin_buy_question = "skin_buy_question";

    //box lock popup
    public const string box_lock_popup_title = "box_lock_popup_title";
    /// <summary>
    /// These box lock keys are separate from the box name keys wood_box, silver_box and gold_box
    /// further down.
    /// </summary>
    public const string box_lock_popup_unlock_condition = "box_lock_popup_unlock_condition";

    //diamond ad reward popup in hero popup
    public const string hero_diamond_ad_reward_popup_msg = "hero_diamond_ad_reward_popup_msg";
    
    //mailbox popup
    public const string mailbox_popup_title = "mailbox_popup_title";
    /// <summary>
    /// The three mailbox type keys, inapp, event and bug, use the mailbox_type_ prefix without
    /// popup_, unlike the title and button keys.
    /// </summary>
    public const string mailbox_popup_get_btn = "mailbox_popup_get_btn";
    public const string mailbox_type_inapp = "mailbox_type_inapp";
    public const string mailbox_type_event = "mailbox_type_event";
    public const string mailbox_type_bug = "mailbox_type_bug";
    public const string mailbox_get_fail_msg = "mailbox_get_fail_msg";

    //shop popup
    public const string shop_popup_title = "shop_popup_title";
    /// <summary>
    /// The speed-up product description is here, but shop_product_adskip_description sits near the
    /// end of the class, outside this group.
    /// </summary>
    public const string shop_popup_floating_max_gold = "shop_popup_floating_max_gold";
    public const string shop_product_speedup_description = "shop_product_speedup_description";
    public const string shop_gold_buy_confirm_popup_msg = "shop_gold_buy_confirm_popup_msg";

    //quest popup
    public const string quest_popup_title = "quest_popup_title";
    /// <summary>
    /// There are three quest state keys, in the order inprogress, complete, received_reward. This
    /// matches the count and order of TowerFloorState values 0, 1 and 2, but nothing in this code
    /// links the two.
    /// </summary>
    public const string quest_state_inprogress = "quest_state_inprogress";
    public const string quest_state_complete = "quest_state_complete";
    public const string quest_state_received_reward = "quest_state_received_reward";
    public const string quest_condition_stage_clear = "quest_condition_stage_clear";
    public const string quest_condition_dungeon_clear = "quest_condition_dungeon_clear";
    public const string quest_complete_noti_msg = "quest_complete_noti_msg";

    //setting popup
    public const string setting_popup_title = "setting_popup_title";
    /// <summary>
    /// The sign-in texts have separate keys for connecting, connected, success, fail, Google login
    /// fail and login needed. setting_popup_language is not here but at the end of the class.
    /// </summary>
    public const string setting_popup_version = "setting_popup_version";
    public const string setting_popup_music = "setting_popup_music";
    public const string setting_popup_effect = "setting_popup_effect";
    public const string setting_popup_google = "setting_popup_google";
    public const string setting_popup_data = "setting_popup_data";
    public const string setting_popup_last_save_time = "setting_popup_last_save_time";
    public const string setting_popup_google_signin = "setting_popup_google_signin";
    public const string setting_popup_google_connected = "setting_popup_google_connected";
    public const string setting_popup_save_btn = "setting_popup_save_btn";
    public const string setting_popup_load_btn = "setting_popup_load_btn";
    public const string setting_popup_connecting = "setting_popup_connecting";
    public const string setting_popup_google_login_fail = "setting_popup_google_login_fail";
    public const string setting_popup_login_success = "setting_popup_login_success";
    public const string setting_popup_login_fail = "setting_popup_login_fail";
    public const string setting_popup_login_needed = "setting_popup_login_needed";

    //setting's save/load popup
    public const string setting_save_confirm_popup_msg = "setting_save_confirm_popup_msg";
    /// <summary>
    /// The save and load confirm popups each have their own message, yes and no keys, apart from
    /// the shared common_yes and common_no below.
    /// </summary>
    public const string setting_save_confirm_popup_yes_btn = "setting_save_confirm_popup_yes_btn";
    public const string setting_save_confirm_popup_no_btn = "setting_save_confirm_popup_no_btn";

    public const string setting_load_confirm_popup_msg = "setting_load_confirm_popup_msg";
    public const string setting_load_confirm_popup_yes_btn = "setting_load_confirm_popup_yes_btn";
    public const string setting_load_confirm_popup_no_btn = "setting_load_confirm_popup_no_btn";

    public const string setting_save_result_popup_success_msg = "setting_save_result_popup_success_msg";
    public const string setting_save_result_popup_fail_msg = "setting_save_result_popup_fail_msg";
    public const string setting_save_result_popup_ok_btn = "setting_save_result_popup_ok_btn";

    public const string setting_load_result_popup_success_msg = "setting_load_result_popup_success_msg";
    public const string setting_load_result_popup_fail_msg = "setting_load_result_popup_fail_msg";
    public const string setting_load_result_popup_ok_btn = "setting_load_result_popup_ok_btn";
    /// <summary>
    /// Load results have three messages beyond success and fail: local data newer than the server,
    /// app update needed, and no saved data. Save results have no counterparts to these.
    /// </summary>
    public const string setting_load_result_popup_more_recent_than_server_msg = "setting_load_result_popup_more_recent_than_server_msg";
    public const string setting_load_result_popup_app_update_needed_msg = "setting_load_result_popup_app_update_needed_msg";
    public const string setting_load_result_popup_no_saved_data_msg = "setting_load_result_popup_no_saved_data_msg";

    //network
    public const string network_progress_msg = "network_progress_msg";
    public const string network_error_msg = "network_error_msg";

    //wealth type
    public const string wealth_gold = "wealth_gold";
    /// <summary>
    /// Each key here equals "wealth_" plus a WealthType member name: wealth_gold for gold = 1 and
    /// wealth_dia for dia = 2. wealth_soulstone, for soulstone = 3, sits near the end of the class.
    /// </summary>
    public const string wealth_dia = "wealth_dia";

    //exit game popup
    public const string exit_popup_msg = "exit_popup_msg";
    public const string exit_popup_yes_btn = "exit_popup_yes_btn";
    public const string exit_popup_no_btn = "exit_popup_no_btn";

    //review popup
    public const string review_popup_msg = "review_popup_msg";
    public const string review_popup_later = "review_popup_later";
    public const string review_popup_review = "review_popup_review";

    //refund popup
    public const string refund_policy_violation_popup_msg = "refund_policy_violation_popup_msg";

    //game
    public const string game_stage = "game_stage";
    /// <summary>
    /// This is a second game section. main_battle_btn sits in the first one at the top and
    /// game_recovery at the end, so game keys are found in three places.
    /// </summary>
    public const string game_push_btn = "game_push_btn";
    public const string game_skill_btn = "game_skill_btn";
    public const string game_attack_btn = "game_attack_btn";
    public const string game_auto_attack_btn = "game_auto_attack_btn";
    public const string game_floating_miss = "game_floating_miss";

    //speedup popup
    public const string speedup_popup_title = "speedup_popup_title";
    public const string speedup_popup_msg = "speedup_popup_msg";

    //pause popup
    public const string pause_popup_title = "pause_popup_title";

    //select card popup
    public const string select_card_popup_title = "select_card_popup_title";
    /// <summary>
    /// Six card names and six card descriptions share the suffixes attack, defense, gold, heal,
    /// bloodsucking and push, in the same order. Keep a new card's name and description suffix
    /// identical.
    /// </summary>
    public const string card_name_attack = "card_name_attack";
    public const string card_name_defense = "card_name_defense";
    public const string card_name_gold = "card_name_gold";
    public const string card_name_heal = "card_name_heal";
    public const string card_name_bloodsucking = "card_name_bloodsucking";
    public const string card_name_push = "card_name_push";

    public const string card_description_attack = "card_description_attack";
    public const string card_description_defense = "card_description_defense";
    public const string card_description_gold = "card_description_gold";
    public const string card_description_heal = "card_description_heal";
    public const string card_description_bloodsucking = "card_description_bloodsucking";
    public const string card_description_push = "card_description_push";

    //reward popup
    public const string reward_popup_title = "reward_popup_title";
    /// <summary>
    /// Both tower floor clear messages, success and fail, start with reward_popup_ rather than
    /// soultower_, so a search for the tower prefix alone misses them.
    /// </summary>
    public const string reward_popup_soultower_new_floor_clear_success_msg = "reward_popup_soultower_new_floor_clear_success_msg";
    public const string reward_popup_soultower_new_floor_clear_fail_msg = "reward_popup_soultower_new_floor_clear_fail_msg";

    //dungeon
    public const string dungeon_bosslittledevil = "dungeon_bosslittledevil";
    /// <summary>
    /// Five boss keys are here. A sixth, dungeon_bosshydra, sits at the end of the class, making
    /// six in all.
    /// </summary>
    public const string dungeon_bossgolem = "dungeon_bossgolem";
    public const string dungeon_bossdevilwoman = "dungeon_bossdevilwoman";
    public const string dungeon_bossdevilman = "dungeon_bossdevilman";
    public const string dungeon_bosssoulcollector = "dungeon_bosssoulcollector";

    //box
    public const string wood_box = "wood_box";
    /// <summary>
    /// The three box keys, wood, silver and gold, have no shared prefix, unlike most groups.
    /// </summary>
    public const string silver_box = "silver_box";
    public const string gold_box = "gold_box";

    //equip type
    public const string equip_weapon = "equip_weapon";
    /// <summary>
    /// The six equipment type keys run weapon, armor, helmet, shield, necklace, ring, the same
    /// order as the numbered name groups further down.
    /// </summary>
    public const string equip_armor = "equip_armor";
    public const string equip_helmet = "equip_helmet";
    public const string equip_shield = "equip_shield";
    public const string equip_necklace = "equip_necklace";
    public const string equip_ring = "equip_ring";
    
    //grade
    public const string grade_common = "grade_common";
    public const string grade_rare = "grade_rare";
    public const string grade_epic = "grade_epic";

    public const string common_ok = "common_ok";
    /// <summary>
    /// The lack_of_ keys spell the currency as diamond, while the wealth key spells it dia. Neither
    /// key can be formed by swapping the prefix on the other.
    /// </summary>
    public const string common_yes = "common_yes";
    public const string common_no = "common_no";
    public const string common_floating_tbd = "common_floating_tbd";
    public const string common_floating_lack_of_diamond = "common_floating_lack_of_diamond";
    public const string common_floating_lack_of_gold = "common_floating_lack_of_gold";
    public const string common_floating_lack_of_soulstone = "common_floating_lack_of_soulstone";

    public const string common_floating_purchase_complete_long = "common_floating_purchase_complete_long";
    public const string common_floating_purchase_complete_short = "common_floating_purchase_complete_short";

    public const string common_floating_max_level = "common_floating_max_level";


    //iap
    public const string iap_login_needed_in_setting_popup_msg = "iap_login_needed_in_setting_popup_msg";
    public const string iap_purchase_success_msg = "iap_purchase_success_msg";
    public const string iap_go_to_mailbox_msg = "iap_go_to_mailbox_msg";
    public const string iap_capture_screen_shot_msg = "iap_capture_screen_shot_msg";

    //training conversation
    public const string tuto01 = "tuto01";
    /// <summary>
    /// The three tutorial keys, tuto01 to tuto03, use two-digit numbers like the equipment names.
    /// </summary>
    public const string tuto02 = "tuto02";
    public const string tuto03 = "tuto03";
    
    //weapon name
    public const string weapon01 = "weapon01";
    /// <summary>
    /// There are twenty-one keys, weapon01 to weapon21, the same count as the WeaponId values 101
    /// to 121. The key for n is "weapon" plus n in two digits, so 7 gives weapon07 and 12 gives
    /// weapon12.
    /// </summary>
    public const string weapon02 = "weapon02";
    public const string weapon03 = "weapon03";
    public const string weapon04 = "weapon04";
    public const string weapon05 = "weapon05";
    public const string weapon06 = "weapon06";
    public const string weapon07 = "weapon07";
    public const string weapon08 = "weapon08";
    public const string weapon09 = "weapon09";
    public const string weapon10 = "weapon10";
    public const string weapon11 = "weapon11";
    public const string weapon12 = "weapon12";
    public const string weapon13 = "weapon13";
    public const string weapon14 = "weapon14";
    public const string weapon15 = "weapon15";
    public const string weapon16 = "weapon16";
    public const string weapon17 = "weapon17";
    public const string weapon18 = "weapon18";
    public const string weapon19 = "weapon19";
    public const string weapon20 = "weapon20";
    public const string weapon21 = "weapon21"; 
    
    //armor name
    public const string armor01 = "armor01";
    /// <summary>
    /// Armor, helmet and shield each run from 01 to 15, and necklace and ring from 01 to 10. A
    /// number past a set's end has no key, so armor16 and ring11 do not exist.
    /// </summary>
    public const string armor02 = "armor02";
    public const string armor03 = "armor03";
    public const string armor04 = "armor04";
    public const string armor05 = "armor05";
    public const string armor06 = "armor06";
    public const string armor07 = "armor07";
    public const string armor08 = "armor08";
    public const string armor09 = "armor09";
    public const string armor10 = "armor10"; 
    public const string armor11 = "armor11";
    public const string armor12 = "armor12";
    public const string armor13 = "armor13";
    public const string armor14 = "armor14";
    public const string armor15 = "armor15";
    
    //helmet name
    public const string helmet01 = "helmet01";
    public const string helmet02 = "helmet02";
    public const string helmet03 = "helmet03";
    public const string helmet04 = "helmet04";
    public const string helmet05 = "helmet05";
    public const string helmet06 = "helmet06";
    public const string helmet07 = "helmet07";
    public const string helmet08 = "helmet08";
    public const string helmet09 = "helmet09";
    public const string helmet10 = "helmet10"; 
    public const string helmet11 = "helmet11";
    public const string helmet12 = "helmet12";
    public const string helmet13 = "helmet13";
    public const string helmet14 = "helmet14";
    public const string helmet15 = "helmet15";
    
    //shield name
    public const string shield01 = "shield01";
    public const string shield02 = "shield02";
    public const string shield03 = "shield03";
    public const string shield04 = "shield04";
    public const string shield05 = "shield05";
    public const string shield06 = "shield06";
    public const string shield07 = "shield07";
    public const string shield08 = "shield08";
    public const string shield09 = "shield09";
    public const string shield10 = "shield10";
    public const string shield11 = "shield11";
    public const string shield12 = "shield12";
    public const string shield13 = "shield13";
    public const string shield14 = "shield14";
    public const string shield15 = "shield15";
    
    //necklace name
    public const string necklace01 = "necklace01";
    public const string necklace02 = "necklace02";
    public const string necklace03 = "necklace03";
    public const string necklace04 = "necklace04";
    public const string necklace05 = "necklace05";
    public const string necklace06 = "necklace06";
    public const string necklace07 = "necklace07";
    public const string necklace08 = "necklace08";
    public const string necklace09 = "necklace09";
    public const string necklace10 = "necklace10";
    
    //ring name
    public const string ring01 = "ring01";
    public const string ring02 = "ring02";
    public const string ring03 = "ring03";
    public const string ring04 = "ring04";
    public const string ring05 = "ring05";
    public const string ring06 = "ring06";
    public const string ring07 = "ring07";
    public const string ring08 = "ring08";
    public const string ring09 = "ring09";
    public const string ring10 = "ring10";
    
    //skin names
    public const string skin_name_0 = "skin_name_0";
    /// <summary>
    /// There are twenty-three skin keys, numbered 0 to 22 with no padding. The key for skin 7 is
    /// skin_name_7, not skin_name_07, and numbering starts at 0, unlike the equipment names that
    /// start at 01.
    /// </summary>
    public const string skin_name_1 = "skin_name_1";
    public const string skin_name_2 = "skin_name_2";
    public const string skin_name_3 = "skin_name_3";
    public const string skin_name_4 = "skin_name_4";
    public const string skin_name_5 = "skin_name_5";
    public const string skin_name_6 = "skin_name_6";
    public const string skin_name_7 = "skin_name_7";
    public const string skin_name_8 = "skin_name_8";
    public const string skin_name_9 = "skin_name_9";
    public const string skin_name_10 = "skin_name_10";
    public const string skin_name_11 = "skin_name_11";
    public const string skin_name_12 = "skin_name_12";
    public const string skin_name_13 = "skin_name_13";
    public const string skin_name_14 = "skin_name_14";
    public const string skin_name_15 = "skin_name_15";
    public const string skin_name_16 = "skin_name_16";
    public const string skin_name_17 = "skin_name_17";
    public const string skin_name_18 = "skin_name_18";
    public const string skin_name_19 = "skin_name_19";
    public const string skin_name_20 = "skin_name_20";
    public const string skin_name_21 = "skin_name_21";
    public const string skin_name_22 = "skin_name_22";

    /// <summary>
    /// The keys from here to the end sit outside their topic groups: shop adskip, soulstone
    /// currency, level display, language setting, hydra boss and game recovery. Search by prefix
    /// rather than by section comment.
    /// </summary>
    public const string shop_product_adskip_description = "shop_product_adskip_description";
    public const string wealth_soulstone = "wealth_soulstone";
    
    public const string common_current_level = "common_current_level";
    public const string common_next_level = "common_next_level";
    
    public const string setting_popup_language = "setting_popup_language";
    public const string dungeon_bosshydra = "dungeon_bosshydra";
    public const string game_recovery = "game_recovery";
}
