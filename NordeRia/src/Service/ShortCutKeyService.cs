/*
 * Supplies the main screen's shortcut keys: a fixed default key for each function, the set of keys
 * allowed as shortcuts with their display text, and a check for clashes. GetDefaultShortCutKey
 * fills the caller's list from DefaultKeys. CheckKeyIsValidate and BuildKeys both read KeyTexts,
 * and GetKeyOwner scans whatever list the caller is editing. KeyTexts is built once in the static
 * initializer and is not changed afterwards. BuildKeys copies it into the shared Program.keys only
 * while that map is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using NordeRia.Entity;

namespace NordeRia.Service
{
    /// <summary>
    /// 主界面快捷键：默认按键、可用按键及其显示文字
    /// </summary>
    public static class ShortCutKeyService
    {
        /// <summary>
        /// 默认快捷键，下标即功能序号（EnumShortKeyCH/EnumShortKeyEN）
        /// </summary>
        private static readonly Key[] DefaultKeys = new Key[]
        {
            Key.Space,      //付款
            Key.F1,         //数量
            Key.F2,         //改价
            Key.F3,         //折扣
            Key.Delete,     //删除
            Key.F4,         //挂单
            Key.F5,         //取单
            Key.F6,         //会员
            Key.F7,         //会员中心
            Key.F8,         //营业员
            Key.F9,         //退货
            Key.F10,        //交易查询
            Key.F11,        //存钱
            Key.F12,        //取款
            Key.Home,       //交班
            Key.End,        //对账
            Key.Insert,     //库存查询
            Key.PageUp,     //条码打印
            Key.PageDown,   //商城订单
            Key.Pause,      //设备设置
            Key.Scroll,     //快捷键设置
            Key.Divide,     //修改密码
            Key.Multiply,   //绑定手机
            Key.Subtract,   //数据同步
            Key.Add,        //开钱箱
            Key.Apps,       //退货模式
            Key.Escape      //退出
        };

        /// <summary>
        /// 可作快捷键的按键与显示文字；字母、数字、回车、退格、Tab、方向键、修饰键等录入条码与金额要用，不在其中
        /// </summary>
        private static readonly Dictionary<Key, string> KeyTexts = BuildKeyTexts();

        /// <summary>
        /// Covers F1 to F24 plus the editing, navigation, numeric-pad operator, menu, Space and Esc
        /// keys, and every one of the 27 entries of DefaultKeys is among them.
        /// </summary>
        private static Dictionary<Key, string> BuildKeyTexts()
        {
            Dictionary<Key, string> texts = new Dictionary<Key, string>();
            // Key.F1 to Key.F24 are consecutive enum values, so the increment visits each key
            // once, and ToString gives text such as "F5".
            for (Key key = Key.F1; key <= Key.F24; key++)
            {
                texts[key] = key.ToString();
            }
            texts[Key.Space] = "空格";
            texts[Key.Escape] = "Esc";
            texts[Key.Delete] = "Delete";
            texts[Key.Insert] = "Insert";
            texts[Key.Home] = "Home";
            texts[Key.End] = "End";
            texts[Key.PageUp] = "PageUp";
            texts[Key.PageDown] = "PageDown";
            texts[Key.Pause] = "Pause";
            texts[Key.Scroll] = "ScrollLock";
            texts[Key.Apps] = "菜单键";
            texts[Key.Add] = "Num+";
            texts[Key.Subtract] = "Num-";
            texts[Key.Multiply] = "Num*";
            texts[Key.Divide] = "Num/";
            return texts;
        }

        /// <summary>
        /// 清空列表后填入全部功能的默认快捷键，Id 即功能序号
        /// </summary>
        public static void GetDefaultShortCutKey(ObservableCollection<shortcutkeyinfo> shortcutkeyinfoList)
        {
            // Clearing first keeps repeated calls from duplicating rows. Id, FunCh and FunEn all
            // take the same index i, so both enums must match DefaultKeys position for position.
            // An enum with more than 27 values would run DefaultKeys[i] out of range.
            shortcutkeyinfoList.Clear();
            int count = Enum.GetValues(typeof(EnumShortKeyCH)).Length;
            for (int i = 0; i < count; i++)
            {
                shortcutkeyinfo info = new shortcutkeyinfo();
                info.Id = i;
                info.FunCh = (EnumShortKeyCH)i;
                info.FunEn = (EnumShortKeyEN)i;
                info.ShortCutKey = DefaultKeys[i];
                shortcutkeyinfoList.Add(info);
            }
        }

        /// <summary>
        /// 按键能否作为快捷键
        /// </summary>
        public static bool CheckKeyIsValidate(Key key)
        {
            return KeyTexts.ContainsKey(key);
        }

        /// <summary>
        /// 已使用该按键的其他功能，没有时为 null
        /// </summary>
        public static shortcutkeyinfo GetKeyOwner(IEnumerable<shortcutkeyinfo> shortcutkeyinfoList, Key key, int id)
        {
            // Skipping the caller's own id lets a function keep its key. If function 3 holds F3,
            // asking for F3 as id 3 returns null, while id 5 gets function 3's entry.
            return shortcutkeyinfoList.FirstOrDefault(c => c.ShortCutKey == key && c.Id != id);
        }

        /// <summary>
        /// Program.keys 为空时填入每个可用按键名（含同值别名，如 Prior/PageUp）到显示文字
        /// </summary>
        public static void BuildKeys()
        {
            // Runs only while Program.keys is empty, so later calls neither rebuild nor merge the
            // map.
            if (Program.keys.Count > 0)
            {
                return;
            }
            // GetNames includes alias names and Parse maps each one to its shared value. So
            // "Prior" and "PageUp" both become Key.PageUp with the text "PageUp", and names whose
            // key is not in KeyTexts are skipped.
            foreach (string name in Enum.GetNames(typeof(Key)))
            {
                Key key = (Key)Enum.Parse(typeof(Key), name);
                string text;
                if (KeyTexts.TryGetValue(key, out text))
                {
                    Program.keys[name] = text;
                }
            }
        }
    }
}
