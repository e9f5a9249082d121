using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;

public partial class Common
{
    #region 2012.8.9

    /// <summary>
    /// Java GbEncoding的移植
    /// </summary>
    /// <param name="gbString">需要转换的字符串</param>
    /// <returns></returns>
    public static string gbEncoding(string gbString)
    {
        char[] utfBytes = gbString.ToCharArray();
        StringBuilder buffer = new StringBuilder("");
        for (int byteIndex = 0; byteIndex < utfBytes.Length; byteIndex++)
        {
            // "{00:X2}" means argument 0 as uppercase hex with at least two digits. The string is
            // longer than two digits exactly when the char is 0x100 or above. For example, 'A'
            // gives "41", 'é' gives "E9" and '中' gives "4E2D".
            string hexB = string.Format("{00:X2}", ((int)utfBytes[byteIndex]));
            if (hexB.Length > 2)
            {
                buffer.Append("\\u" + PadHexToFourChars(hexB));
            }
            else if (((int)utfBytes[byteIndex]) < ((int)0xa0))
            {
                buffer.Append(utfBytes[byteIndex]);
            }
            else//即大于等于0xa0的全部用\\u处理
            {
                buffer.Append("\\u" + PadHexToFourChars(hexB));//兼容转换ASCII
            }
        }

        // CR and LF are below 0xa0, so the loop copied them literally. This final step strips
        // them, so the result never contains line breaks. Other control characters, such as tab,
        // are not removed.
        return buffer.ToString().Replace("\r", "").Replace("\n", "");
    }

    /// <summary>
    /// Left-pads a hex string with '0' up to four characters. The loop bound uses hexB.Length, not
    /// the growing ret, so the number of zeros is fixed up front. "E9" gets two zeros to become
    /// "00E9", and "100" gets one to become "0100". Input of four or more characters is returned
    /// unchanged. A char's hex never exceeds four digits, so callers here always get exactly four.
    /// </summary>
    private static string PadHexToFourChars(string hexB)
    {
        string ret = hexB;
        for (int tmp = 0; tmp < 4 - hexB.Length; tmp++)
        {
            ret = "0" + ret;
        }
        return ret;
    }

    /// <summary>
    /// Sorts the caller's array in place with Array.Sort, using the CompareDirectories delegate
    /// from Comparers.Instance. The resulting order is whatever that comparison defines. Array.Sort
    /// is not a stable sort, so directories that compare equal may end up in any relative order.
    /// </summary>
    private static void SortDirectories(ref DirectoryInfo[] dirs)
    {
        System.Array.Sort<DirectoryInfo>(dirs, Comparers.Instance.CompareDirectories);
    }

    /// <summary>
    /// 获取跳转访问Url
    /// </summary>
    /// <param name="Flag">动作标识</param>
    /// <returns></returns>
    public static string getRedirectUrl(string Flag)
    {
        return webRoot + "api/redirect.aspx?flag=" + Flag;
    }

    /// <summary>
    /// 获取支持语言
    /// </summary>
    /// <returns>系统支持的语言列表</returns>
    public static System.Collections.Hashtable getLaunguages()
    {
        // Fills the shared table only while it is empty, so later calls skip straight to the
        // return. Hashtable.Add throws on a duplicate key, which is why entries are added only on
        // this empty-table path and never re-added.
        if (hsLaunguage.Count <= 0)
        {
            // Keys are Android resource directory names. "values" is the unqualified default
            // folder. Longer keys add a language code and, optionally, a region prefixed with a
            // lowercase "r", as in "values-zh-rCN". Values are the Chinese labels shown for each
            // folder.
            hsLaunguage.Add("values", "默认");
            hsLaunguage.Add("values-zh", "中文");
            hsLaunguage.Add("values-zh-rCN", "中文（中国）");
            hsLaunguage.Add("values-zh-rTW", "中文（台湾）");
            hsLaunguage.Add("values-zh-rHK", "中文（香港）");
            hsLaunguage.Add("values-en", "英语");
            hsLaunguage.Add("values-en-rUS", "英语（美国）");
            hsLaunguage.Add("values-en-rGB", "英语（英国）");
            hsLaunguage.Add("values-en-rAU", "英文（澳大利亚）");
            hsLaunguage.Add("values-en-rCA", "英文（加拿大）");
            hsLaunguage.Add("values-en-rIE", "英文（爱尔兰）");
            hsLaunguage.Add("values-en-rIN", "英文（印度）");
            hsLaunguage.Add("values-en-rNZ", "英文（新西兰）");
            hsLaunguage.Add("values-en-rSG", "英文（新加坡）");
            hsLaunguage.Add("values-en-rZA", "英文（南非）");
            hsLaunguage.Add("values-ar-rEG", "阿拉伯文（埃及）");
            hsLaunguage.Add("values-ar-rIL", "阿拉伯文（以色列）");

            hsLaunguage.Add("values-bg-rBG", "保加利亚文");
            hsLaunguage.Add("values-cs-rCZ", "捷克文");
            hsLaunguage.Add("values-da-rDK", "丹麦文");
            hsLaunguage.Add("values-de-rAT", "德文（奥地利）");
            hsLaunguage.Add("values-de-rCH", "德文（瑞士）");
            hsLaunguage.Add("values-de-rDE", "德文（德国）");
            hsLaunguage.Add("values-de-rLI", "德文（列支敦士登）");
            hsLaunguage.Add("values-el-rGR", "希腊文");
            hsLaunguage.Add("values-es-rES", "西班牙文（西班牙）");
            hsLaunguage.Add("values-es-rUS", "西班牙文（美国）");
            hsLaunguage.Add("values-fi-rFI", "芬兰文（芬兰）");
            hsLaunguage.Add("values-fr-rBE", "法文（比利时）");
            hsLaunguage.Add("values-fr-rCA", "法文（加拿大）");
            hsLaunguage.Add("values-fr-rCH", "法文（瑞士）");
            hsLaunguage.Add("values-fr-rFR", "法文（法国）");
            hsLaunguage.Add("values-iw-rIL", "希伯来文");
            hsLaunguage.Add("values-hi-rIN", "印地文");
            hsLaunguage.Add("values-hr-rHR", "克罗地亚文");
            hsLaunguage.Add("values-hu-rHU", "匈牙利文");
            hsLaunguage.Add("values-in-rID", "印度尼西亚文");
            hsLaunguage.Add("values-it-rCH", "意大利文（瑞士）");
            hsLaunguage.Add("values-it-rIT", "意大利文（意大利）");
            hsLaunguage.Add("values-ja-rJP", "日文");
            hsLaunguage.Add("values-ko-rKR", "韩文");
            hsLaunguage.Add("values-lt-rLT", "立陶宛文");
            hsLaunguage.Add("values-lv-rLV", "拉脱维亚文");
            hsLaunguage.Add("values-nb-rNO", "挪威博克马尔文");
            hsLaunguage.Add("values-nl-rBE", "荷兰文（比利时）");
            hsLaunguage.Add("values-nl-rNL", "荷兰文（荷兰）");
            hsLaunguage.Add("values-pl-rPL", "波兰文");
            hsLaunguage.Add("values-pt-rBR", "葡萄牙文（巴西）");
            hsLaunguage.Add("values-pt-rPT", "葡萄牙文（葡萄牙）");
            hsLaunguage.Add("values-ro-rRO", "罗马尼亚文");
            hsLaunguage.Add("values-ru-rRU", "俄文");
            hsLaunguage.Add("values-sk-rSK", "斯洛伐克文");
            hsLaunguage.Add("values-sl-rSI", "斯洛文尼亚文");
            hsLaunguage.Add("values-sr-rRS", "塞尔维亚文");
            hsLaunguage.Add("values-sv-rSE", "瑞典文");
            hsLaunguage.Add("values-th-rTH", "泰文");
            hsLaunguage.Add("values-tl-rPH", "塔加洛语");
            hsLaunguage.Add("values-tr-rTR", "土耳其文");
            hsLaunguage.Add("values-uk-rUA", "乌克兰文");
            hsLaunguage.Add("values-vi-rVN", "越南文");
        }
        // Returns the static instance itself, not a copy, so any change a caller makes is seen by
        // every later call. Hashtable enumeration does not follow insertion order, so a caller
        // that lists these entries in a particular order must sort them.
        return hsLaunguage;
    }


    /// <summary>
    /// Same lazy-fill pattern as getLaunguages, but over a separate table keyed by short language
    /// codes. These codes are not the resource-folder keys used above. For example, Japanese is
    /// "jp" here but "values-ja-rJP" there, and Traditional Chinese has its own "cht" entry. The
    /// two tables must not be used interchangeably.
    /// </summary>
    public static System.Collections.Hashtable getLaunguagesBaidu()
    {
        // The table is populated only when it holds no entries. Every later call returns the
        // existing contents unchanged.
        if (hsLaunguageBaidu.Count <= 0)
        {
            hsLaunguageBaidu.Add("zh", "中文");
            hsLaunguageBaidu.Add("en", "英语");
            hsLaunguageBaidu.Add("yue", "粤语");
            hsLaunguageBaidu.Add("wyw", "文言文");
            hsLaunguageBaidu.Add("jp", "日语");
            hsLaunguageBaidu.Add("kor", "韩语");
            hsLaunguageBaidu.Add("fra", "法语");
            hsLaunguageBaidu.Add("spa", "西班牙语");
            hsLaunguageBaidu.Add("th", "泰语");
            hsLaunguageBaidu.Add("ara", "阿拉伯语");
            hsLaunguageBaidu.Add("ru", "俄语");
            hsLaunguageBaidu.Add("pt", "葡萄牙语");
            hsLaunguageBaidu.Add("de", "德语");
            hsLaunguageBaidu.Add("it", "意大利语");
            hsLaunguageBaidu.Add("el", "希腊语");
            hsLaunguageBaidu.Add("nl", "荷兰语");
            hsLaunguageBaidu.Add("pl", "波兰语");
            hsLaunguageBaidu.Add("bul", "保加利亚语");
            hsLaunguageBaidu.Add("est", "爱沙尼亚语");
            hsLaunguageBaidu.Add("dan", "丹麦语");
            hsLaunguageBaidu.Add("fin", "芬兰语");
            hsLaunguageBaidu.Add("cs", "捷克语");
            hsLaunguageBaidu.Add("rom", "罗马尼亚语");
            hsLaunguageBaidu.Add("slo", "斯洛文尼亚语");
            hsLaunguageBaidu.Add("swe", "瑞典语");
            hsLaunguageBaidu.Add("hu", "匈牙利语");
            hsLaunguageBaidu.Add("cht", "繁体中文");
        }
        // Returns the shared static table, so edits made by callers persist across calls.
        return hsLaunguageBaidu;
    }

    /// <summary>
    /// Describes one permission, falling back to "未知权限" when the name is absent. Both the check and
    /// the read go through the parameterless getter, so the table is filled on first use even if
    /// nothing else has called it.
    /// </summary>
    public static string getUsesPermission(string name)
    {
        // Hashtable's default key comparison is case-sensitive and needs the fully qualified name.
        // "android.permission.CAMERA" is found, but "CAMERA" or "android.permission.camera" falls
        // through to the fallback text. A null name throws ArgumentNullException from ContainsKey
        // rather than returning the fallback.
        if (getUsesPermission().ContainsKey(name))
        {
            // The stored values are strings, so Convert.ToString returns the description text
            // itself.
            return System.Convert.ToString(getUsesPermission()[name]);
        }
        // Any name missing from the table, including custom or newer permissions, maps to this one
        // fixed label. Callers cannot tell different unknown names apart from the result.
        return "未知权限";
    }

    /// <summary>
    /// Builds the lookup table behind getUsesPermission(string). Keys are full permission names
    /// exactly as they appear in an Android manifest's uses-permission entries. Values are Chinese
    /// descriptions.
    /// </summary>
    public static System.Collections.Hashtable getUsesPermission()
    {
        // Filled once, on the first call that finds the table empty. Adding the same key twice
        // would make Hashtable.Add throw, so every permission name in the list below must be
        // unique.
        if (hsUsesPermission.Count <= 0)
        {
            // Most keys use the android.permission namespace. Some live under com.android.browser,
            // com.android.launcher, com.android.alarm or com.android.voicemail, and must be looked
            // up with that full prefix.
            hsUsesPermission.Add("android.permission.WRITE_USER_DICTIONARY", "允许应用程序向用户词典中写入新词");
            hsUsesPermission.Add("android.permission.WRITE_SYNC_SETTINGS", "写入Google在线同步设置");
            hsUsesPermission.Add("android.permission.WRITE_SOCIAL_STREAM", "读取用户的社交信息流");
            hsUsesPermission.Add("android.permission.WRITE_SMS", "允许程序写短信");
            hsUsesPermission.Add("android.permission.WRITE_SETTINGS", "允许程序读取或写入系统设置");
            hsUsesPermission.Add("android.permission.WRITE_SECURE_SETTINGS", "允许应用程序读取或写入安全系统设置");
            hsUsesPermission.Add("android.permission.WRITE_PROFILE", "允许程序写入个人资料数据");
            hsUsesPermission.Add("com.android.browser.permission.WRITE_HISTORY_BOOKMARKS", "允许一个应用程序写(但不可读)用户的浏览历史和书签");
            hsUsesPermission.Add("android.permission.WRITE_GSERVICES", "允许程序修改Google服务地图");
            hsUsesPermission.Add("android.permission.WRITE_EXTERNAL_STORAGE", "允许程序写入外部存储如SD卡上写文件");
            hsUsesPermission.Add("android.permission.WRITE_CONTACTS", "写入联系人但不可读取");
            hsUsesPermission.Add("android.permission.WRITE_CALL_LOG", "允许程序写入（但是不能读）用户的联系人数据");
            hsUsesPermission.Add("android.permission.WRITE_CALENDAR", "允许程序写入日程，但不可读取");
            hsUsesPermission.Add("android.permission.WRITE_APN_SETTINGS", "允许程序写入网络GPRS接入点设置");
            hsUsesPermission.Add("android.permission.WAKE_LOCK", "允许程序在手机屏幕关闭后后台进程仍然运行");
            hsUsesPermission.Add("android.permission.VIBRATE", "允许程序振动");
            hsUsesPermission.Add("android.permission.USE_SIP", "允许程序使用SIP视频服务");
            hsUsesPermission.Add("android.permission.USE_CREDENTIALS", "允许程序请求验证从AccountManager");
            hsUsesPermission.Add("android.permission.UPDATE_DEVICE_STATS", "允许程序更新设备状态");
            hsUsesPermission.Add("com.android.launcher.permission.UNINSTALL_SHORTCUT", "删除快捷方式");
            hsUsesPermission.Add("android.permission.TRANSMIT_IR", "允许使用设备的红外发射器，如果可用");
            hsUsesPermission.Add("android.permission.SYSTEM_ALERT_WINDOW", "允许程序显示系统窗口");
            hsUsesPermission.Add("android.permission.SUBSCRIBED_FEEDS_WRITE", "允许程序写入或修改订阅内容的数据库");
            hsUsesPermission.Add("android.permission.SUBSCRIBED_FEEDS_READ", "允许程序访问订阅信息的数据库");
            hsUsesPermission.Add("android.permission.STATUS_BAR", "允许程序打开、关闭、禁用状态栏");
            hsUsesPermission.Add("android.permission.SIGNAL_PERSISTENT_PROCESSES", "允许程序发送一个永久的进程信号");
            hsUsesPermission.Add("android.permission.SET_WALLPAPER_HINTS", "允许程序设置壁纸建议");
            hsUsesPermission.Add("android.permission.SET_WALLPAPER", "允许程序设置桌面壁纸");
            hsUsesPermission.Add("android.permission.SET_TIME_ZONE", "允许程序设置系统时区");
            hsUsesPermission.Add("android.permission.SET_TIME", "允许程序设置系统时间");
            hsUsesPermission.Add("android.permission.SET_PROCESS_LIMIT", "允许程序设置最大的进程数量的限制");
            hsUsesPermission.Add("android.permission.SET_PREFERRED_APPLICATIONS", "允许程序设置应用的参数，已不再工作具体看addPackageToPreferred(String) 介绍");
            hsUsesPermission.Add("android.permission.SET_POINTER_SPEED", "无法被第三方应用获得，系统权限");
            hsUsesPermission.Add("android.permission.SET_ORIENTATION", "允许程序设置屏幕方向为横屏或标准方式显示，不用于普通应用");
            hsUsesPermission.Add("android.permission.SET_DEBUG_APP", "允许程序设置调试程序，一般用于开发");
            hsUsesPermission.Add("android.permission.SET_ANIMATION_SCALE", "允许程序设置全局动画缩放");
            hsUsesPermission.Add("android.permission.SET_ALWAYS_FINISH", "允许程序设置程序在后台是否总是退出");
            hsUsesPermission.Add("com.android.alarm.permission.SET_ALARM", "允许程序设置闹铃提醒");
            hsUsesPermission.Add("android.permission.SET_ACTIVITY_WATCHER", "允许程序设置Activity观察器一般用于monkey测试");
            hsUsesPermission.Add("android.permission.SEND_SMS", "允许程序发送短信");
            hsUsesPermission.Add("android.permission.SEND_RESPOND_VIA_MESSAGE", "允许用户在来电的时候用你的应用进行即时的信息回复。");
            hsUsesPermission.Add("android.permission.RESTART_PACKAGES", "允许程序结束任务通过restartPackage(String)方法，该方式将在未来放弃");
            hsUsesPermission.Add("android.permission.REORDER_TASKS", "允许程序重新排序系统Z轴运行中的任务");
            hsUsesPermission.Add("android.permission.RECORD_AUDIO", "允许程序录制声音通过手机或耳机的麦克");
            hsUsesPermission.Add("android.permission.RECEIVE_WAP_PUSH", "允许程序接收WAP PUSH信息");
            hsUsesPermission.Add("android.permission.RECEIVE_SMS", "允许程序接收短信");
            hsUsesPermission.Add("android.permission.RECEIVE_MMS", "允许程序接收彩信");
            hsUsesPermission.Add("android.permission.RECEIVE_BOOT_COMPLETED", "允许程序开机自动运行");
            hsUsesPermission.Add("android.permission.REBOOT", "允许程序重新启动设备");
            hsUsesPermission.Add("android.permission.READ_USER_DICTIONARY", "从一个提供器中获取数据，针对对应的提供器，应用程序需要“读访问权限”");
            hsUsesPermission.Add("android.permission.READ_SYNC_STATS", "允许程序读取同步状态，获得Google在线同步状态");
            hsUsesPermission.Add("android.permission.READ_SYNC_SETTINGS", "允许程序读取同步设置，读取Google在线同步设置");
            hsUsesPermission.Add("android.permission.READ_SOCIAL_STREAM", "读取用户的社交信息流");
            hsUsesPermission.Add("android.permission.READ_SMS", "允许程序读取短信内容");
            hsUsesPermission.Add("android.permission.READ_PROFILE", "访问用户个人资料");
            hsUsesPermission.Add("android.permission.READ_PHONE_STATE", "允许程序访问电话状态");
            hsUsesPermission.Add("android.permission.READ_LOGS", "允许程序读取系统底层日志");
            hsUsesPermission.Add("android.permission.READ_INPUT_STATE", "允许程序读取当前键的输入状态，仅用于系统");
            hsUsesPermission.Add("com.android.browser.permission.READ_HISTORY_BOOKMARKS", "允许程序读取浏览器收藏夹和历史记录");
            hsUsesPermission.Add("android.permission.READ_FRAME_BUFFER", "允许程序读取帧缓存用于屏幕截图");
            hsUsesPermission.Add("android.permission.READ_EXTERNAL_STORAGE", "程序可以读取设备外部存储空间（内置SDcard和外置SDCard）的文件，如果您的App已经添加");
            hsUsesPermission.Add("android.permission.READ_CONTACTS", "允许程序访问联系人通讯录信息");
            hsUsesPermission.Add("android.permission.READ_CALL_LOG", "读取通话记录");
            hsUsesPermission.Add("android.permission.READ_CALENDAR", "允许程序读取用户的日程信息");
            hsUsesPermission.Add("android.permission.PROCESS_OUTGOING_CALLS", "允许程序监视，修改或放弃播出电话");
            hsUsesPermission.Add("android.permission.PERSISTENT_ACTIVITY", "允许程序创建一个永久的Activity，该功能标记为将来将被移除");
            hsUsesPermission.Add("android.permission.NFC", "允许程序执行NFC近距离通讯操作，用于移动支持");
            hsUsesPermission.Add("android.permission.MOUNT_UNMOUNT_FILESYSTEMS", "允许程序挂载、反挂载外部文件系统");
            hsUsesPermission.Add("android.permission.MOUNT_FORMAT_FILESYSTEMS", "允许程序格式化可移动文件系统，比如格式化清空SD卡");
            hsUsesPermission.Add("android.permission.MODIFY_PHONE_STATE", "允许程序修改电话状态，如飞行模式，但不包含替换系统拨号器界面");
            hsUsesPermission.Add("android.permission.MODIFY_AUDIO_SETTINGS", "允许程序修改声音设置信息");
            hsUsesPermission.Add("android.permission.MEDIA_CONTENT_CONTROL", "允许一个应用程序知道什么是播放和控制其内容。不被第三方应用使用。");
            hsUsesPermission.Add("android.permission.MASTER_CLEAR", "允许程序执行软格式化，删除系统配置信息");
            hsUsesPermission.Add("android.permission.MANAGE_DOCUMENTS", "允许一个应用程序来管理文档的访问，通常是一个文档选择器部分");
            hsUsesPermission.Add("android.permission.MANAGE_APP_TOKENS", "管理创建、摧毁、Z轴顺序，仅用于系统");
            hsUsesPermission.Add("android.permission.MANAGE_ACCOUNTS", "允许程序管理AccountManager中的账户列表");
            hsUsesPermission.Add("android.permission.LOCATION_HARDWARE", "允许一个应用程序中使用定位功能的硬件，不使用第三方应用");
            hsUsesPermission.Add("android.permission.KILL_BACKGROUND_PROCESSES", "允许程序调用killBackgroundProcesses(String).方法结束后台进程");
            hsUsesPermission.Add("android.permission.INTERNET", "允许程序访问网络连接，可能产生GPRS流量");
            hsUsesPermission.Add("android.permission.INTERNAL_SYSTEM_WINDOW", "允许程序打开内部窗口，不对第三方应用程序开放此权限");
            hsUsesPermission.Add("com.android.launcher.permission.INSTALL_SHORTCUT", "创建快捷方式");
            hsUsesPermission.Add("android.permission.INSTALL_PACKAGES", "允许程序安装应用");
            hsUsesPermission.Add("android.permission.INSTALL_LOCATION_PROVIDER", "允许程序安装定位提供");
            hsUsesPermission.Add("android.permission.INJECT_EVENTS", "允许程序访问本程序的底层事件，获取按键、轨迹球的事件流");
            hsUsesPermission.Add("android.permission.HARDWARE_TEST", "允许程序访问硬件辅助设备，用于硬件测试");
            hsUsesPermission.Add("android.permission.GLOBAL_SEARCH", "允许程序允许全局搜索");
            hsUsesPermission.Add("android.permission.GET_TOP_ACTIVITY_INFO", "允许一个应用程序检索私有信息是当前最顶级的活动，不被第三方应用使用");
            hsUsesPermission.Add("android.permission.GET_TASKS", "允许程序获取任务信息");
            hsUsesPermission.Add("android.permission.GET_PACKAGE_SIZE", "允许程序获取应用的文件大小");
            hsUsesPermission.Add("android.permission.GET_ACCOUNTS", "允许程序访问账户Gmail列表");
            hsUsesPermission.Add("android.permission.FORCE_BACK", "允许程序强制使用back后退按键，无论Activity是否在顶层");
            hsUsesPermission.Add("android.permission.FLASHLIGHT", "允许访问闪光灯");
            hsUsesPermission.Add("android.permission.FACTORY_TEST", "允许程序运行工厂测试模式");
            hsUsesPermission.Add("android.permission.EXPAND_STATUS_BAR", "允许程序扩展或收缩状态栏");
            hsUsesPermission.Add("android.permission.DUMP", "允许程序获取系统dump信息从系统服务");
            hsUsesPermission.Add("android.permission.DISABLE_KEYGUARD", "允许程序禁用键盘锁");
            hsUsesPermission.Add("android.permission.DIAGNOSTIC", "允许程序到RW到诊断资源");
            hsUsesPermission.Add("android.permission.DEVICE_POWER", "允许程序访问底层电源管理");
            hsUsesPermission.Add("android.permission.DELETE_PACKAGES", "允许程序删除应用");
            hsUsesPermission.Add("android.permission.DELETE_CACHE_FILES", "允许程序删除缓存文件");
            hsUsesPermission.Add("android.permission.CONTROL_LOCATION_UPDATES", "允许程序获得移动网络定位信息改变");
            hsUsesPermission.Add("android.permission.CLEAR_APP_USER_DATA", "允许程序清除用户数据");
            hsUsesPermission.Add("android.permission.CLEAR_APP_CACHE", "允许程序清除应用缓存");
            hsUsesPermission.Add("android.permission.CHANGE_WIFI_STATE", "允许程序改变WiFi状态");
            hsUsesPermission.Add("android.permission.CHANGE_WIFI_MULTICAST_STATE", "允许程序改变WiFi多播状态");
            hsUsesPermission.Add("android.permission.CHANGE_NETWORK_STATE", "允许程序改变网络状态如是否联网");
            hsUsesPermission.Add("android.permission.CHANGE_CONFIGURATION", "允许当前应用改变配置，如定位");
            hsUsesPermission.Add("android.permission.CHANGE_COMPONENT_ENABLED_STATE", "改变组件是否启用状态");
            hsUsesPermission.Add("android.permission.CAPTURE_VIDEO_OUTPUT", "允许一个应用程序捕获视频输出，不被第三方应用使用");
            hsUsesPermission.Add("android.permission.CAPTURE_SECURE_VIDEO_OUTPUT", "允许一个应用程序捕获视频输出。不被第三方应用使用");
            hsUsesPermission.Add("android.permission.CAPTURE_AUDIO_OUTPUT", "允许一个应用程序捕获音频输出。不被第三方应用使用");
            hsUsesPermission.Add("android.permission.CAMERA", "允许程序访问摄像头进行拍照");
            hsUsesPermission.Add("android.permission.CALL_PRIVILEGED", "允许程序拨打电话，替换系统的拨号器界面");
            hsUsesPermission.Add("android.permission.CALL_PHONE", "允许程序从非系统拨号器里拨打电话");
            hsUsesPermission.Add("android.permission.BROADCAST_WAP_PUSH", "WAP PUSH服务收到后触发一个广播");
            hsUsesPermission.Add("android.permission.BROADCAST_STICKY", "允许程序收到广播后快速收到下一个广播");
            hsUsesPermission.Add("android.permission.BROADCAST_SMS", "允许程序当收到短信时触发一个广播");
            hsUsesPermission.Add("android.permission.BROADCAST_PACKAGE_REMOVED", "允许程序删除时广播");
            hsUsesPermission.Add("android.permission.BRICK", "能够禁用手机，非常危险，顾名思义就是让手机变成砖头");
            hsUsesPermission.Add("android.permission.BLUETOOTH_PRIVILEGED", "允许应用程序配对蓝牙设备，而无需用户交互。这不是第三方应用程序可用。");
            hsUsesPermission.Add("android.permission.BLUETOOTH_ADMIN", "允许程序进行发现和配对新的蓝牙设备");
            hsUsesPermission.Add("android.permission.BLUETOOTH", "允许程序连接配对过的蓝牙设备");
            hsUsesPermission.Add("android.permission.BIND_WALLPAPER", "必须通过WallpaperService服务来请求，只有系统才能用");
            hsUsesPermission.Add("android.permission.BIND_VPN_SERVICE", "绑定VPN服务必须通过VpnService服务来请求只有系统才能用");
            hsUsesPermission.Add("android.permission.BIND_TEXT_SERVICE", "必须要求textservice(例如spellcheckerservice)，以确保只有系统可以绑定到它。");
            hsUsesPermission.Add("android.permission.BIND_REMOTEVIEWS", "必须通过RemoteViewsService服务来请求，只有系统才能用");
            hsUsesPermission.Add("android.permission.BIND_PRINT_SERVICE", "必须要求由printservice，以确保只有系统可以绑定到它。");
            hsUsesPermission.Add("android.permission.BIND_NOTIFICATION_LISTENER_SERVICE", "必须要求由notificationlistenerservice，以确保只有系统可以绑定到它。");
            hsUsesPermission.Add("android.permission.BIND_NFC_SERVICE", "由hostapduservice或offhostapduservice必须确保只有系统可以绑定到它。");
            hsUsesPermission.Add("android.permission.BIND_INPUT_METHOD", "请求InputMethodService服务，只有系统才能使用");
            hsUsesPermission.Add("android.permission.BIND_DEVICE_ADMIN", "请求系统管理员接收者receiver，只有系统才能使用");
            hsUsesPermission.Add("android.permission.BIND_APPWIDGET", "允许程序告诉appWidget服务需要访问小插件的数据库，只有非常少的应用才用到此权限");
            hsUsesPermission.Add("android.permission.BIND_ACCESSIBILITY_SERVICE", "请求accessibilityservice服务，以确保只有系统可以绑定到它。");
            hsUsesPermission.Add("android.permission.AUTHENTICATE_ACCOUNTS", "允许程序通过账户验证方式访问账户管理ACCOUNT_MANAGER相关信息");
            hsUsesPermission.Add("com.android.voicemail.permission.ADD_VOICEMAIL", "允许一个应用程序添加语音邮件系统");
            hsUsesPermission.Add("android.permission.ACCOUNT_MANAGER", "允许程序获取账户验证信息，主要为GMail账户信息，只有系统级进程才能访问的权限");
            hsUsesPermission.Add("android.permission.ACCESS_WIFI_STATE", "允许程序获取当前WiFi接入的状态以及WLAN热点的信息");
            hsUsesPermission.Add("android.permission.ACCESS_SURFACE_FLINGER", "Android平台上底层的图形显示支持，一般用于游戏或照相机预览界面和底层模式的屏幕截图");
            hsUsesPermission.Add("android.permission.ACCESS_NETWORK_STATE", "允许程序获取网络信息状态，如当前的网络连接是否有效");
            hsUsesPermission.Add("android.permission.ACCESS_MOCK_LOCATION", "允许程序获取模拟定位信息，一般用于帮助开发者调试应用");
            hsUsesPermission.Add("android.permission.ACCESS_LOCATION_EXTRA_COMMANDS", "允许程序访问额外的定位提供者指令");
            hsUsesPermission.Add("android.permission.ACCESS_FINE_LOCATION", "允许程序通过GPS芯片接收卫星的定位信息");
            hsUsesPermission.Add("android.permission.ACCESS_COARSE_LOCATION", "允许程序通过WiFi或移动基站的方式获取用户错略的经纬度信息");
            hsUsesPermission.Add("android.permission.ACCESS_CHECKIN_PROPERTIES", "允许程序读取或写入登记check-in数据库属性表的权限");
        }
        // Returns the same static instance on every call, so changes made through it are visible
        // to getUsesPermission(string).
        return hsUsesPermission;
    }

    /// <summary>
    /// 获取相对于项目物理路径实际物理地址。是文件或目录存在将不再加项目物理地址
    /// </summary>
    /// <param name="prjpath">物理路径</param>
    /// <param name="path">相对地址</param>
    /// <returns>实际相对物理路径</returns>
    public static string getRealPath(string prjpath, string path)
    {
        // The only test is whether path contains a colon, as in a drive-qualified path like
        // "E:\data\a.txt". Whether the file or directory exists is never checked. A null path
        // throws here.
        if (!path.Contains(":"))
        {
            return prjpath + path;
        }
        else
        {
            // A path with a colon is returned untouched, and prjpath is ignored. "E:\x" stays
            // "E:\x".
            return path;
        }
    }
    #endregion
}
