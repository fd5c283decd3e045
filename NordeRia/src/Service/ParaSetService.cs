/*
 * Stores the system parameter object by turning each of its public properties into a Sysparms row.
 * Each row's key is the property name and its value is the property's ToString text, tagged with
 * the login store id and the Para_Set type. BuildParms feeds SaveParaSet, which writes the rows to
 * the local database, while BuildSynParms returns rows for server sync and SaveParaSetForPrinter
 * writes only the printer port. GetParaSet reads the rows back into the given object and then
 * derives the main window's printer settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Reflection;

namespace NordeRia.Service
{
    public class ParaSetService
    {
        /// <summary>
        /// 把配置写到数据库
        /// </summary>
        /// <param name="pinfo"></param>
        /// <param name="parmlist"></param>
        public static void BuildParms(NordeRia.Entity.parainfo pinfo, ObservableCollection<NordeRia.Entity.Sysparms> parmlist)
        {

            // The caller's collection is emptied first so it holds only rows for this object.
            parmlist.Clear();
            // The collection is already cleared when this parse runs, so a non-numeric store id
            // leaves it empty and throws.
            long storeid = long.Parse(BaseService.GetLoginStoreId());
            string sysType = Constants.Para_Set;
            foreach (PropertyInfo p in (pinfo.GetType()).GetProperties())
            {
                string propName = p.Name;
                string propValue = "";
                object value = p.GetValue(pinfo, null);
                // A null property becomes an empty string, so every property yields a row.
                if (value != null)
                {
                    propValue = value.ToString();
                }

                NordeRia.Entity.Sysparms sysparms = new NordeRia.Entity.Sysparms();
                sysparms.Storeid = storeid;
                sysparms.Type = sysType;
                sysparms.Keyid = propName;
                sysparms.Keyvalue = propValue;
                parmlist.Add(sysparms);

            }

        }

        /// <summary>
        /// 构建系统参数（用于同步到服务器数据库）
        /// </summary>
        /// <param name="pinfo"></param>
        /// <returns></returns>
        public static List<NordeRia.Entity.Sysparms> BuildSynParms(NordeRia.Entity.parainfo pinfo)
        {
            List<NordeRia.Entity.Sysparms> parmlist = new List<NordeRia.Entity.Sysparms>();
            long storeid = long.Parse(BaseService.GetLoginStoreId());
            string sysType = Constants.Para_Set;
            foreach (PropertyInfo p in (pinfo.GetType()).GetProperties())
            {
                string propName = p.Name;
                string propValue = "";
                object value = p.GetValue(pinfo, null);
                // Unlike BuildParms, null properties produce no row here, so sync sends only
                // properties that have a value.
                if (value != null)
                {
                    propValue = value.ToString();

                    NordeRia.Entity.Sysparms sysparms = new NordeRia.Entity.Sysparms();
                    sysparms.Storeid = storeid;
                    sysparms.Type = sysType;
                    sysparms.Keyid = propName;
                    sysparms.Keyvalue = propValue;

                    parmlist.Add(sysparms);
                }
             
               
            }
            return parmlist;
        }

        public static void SaveParaSet(NordeRia.Entity.parainfo pinfo)
        {
            string storeid = BaseService.GetLoginStoreId();
            string sysType = Constants.Para_Set;

            ObservableCollection<NordeRia.Entity.Sysparms> parmlist = new ObservableCollection<NordeRia.Entity.Sysparms>();
            BuildParms(pinfo, parmlist);

            DbService.InsertSysParams(parmlist, storeid, sysType);
 
        }


        public static void SaveParaSetForPrinter(NordeRia.Entity.parainfo pinfo)
        {
            string storeid = BaseService.GetLoginStoreId();
            string sysType = Constants.Para_Set;
            // Builds a single row keyed "PrinterPort", so no other property of pinfo is written by
            // this method.
            NordeRia.Entity.Sysparms parm = new NordeRia.Entity.Sysparms
            {
                Keyid = "PrinterPort",
                Keyvalue = pinfo.PrinterPort,
                Storeid = long.Parse(storeid),
                Type = sysType
            };
            DbService.InsertSysParams(parm);

        }

        public static void GetParaSet(NordeRia.Entity.parainfo pinfo)
        {
            string storeid = BaseService.GetLoginStoreId();
            string sysType = Constants.Para_Set;
            DbService.GetParamsForParaSet(storeid, sysType, pinfo);
            // These lines read Program.SysParainfo rather than pinfo. A port of "NONE" in any
            // letter case turns printing off and falls back to "LPT1": "none" gives Printer false
            // and port LPT1, while "COM3" gives true and COM3.
            Program.main.Printer = Program.SysParainfo.PrinterPort.ToUpper() == "NONE" ? false : true;
            Program.main.PrinterPort = Program.SysParainfo.PrinterPort.ToUpper() == "NONE" ? "LPT1" : Program.SysParainfo.PrinterPort;

        }

    }
}
