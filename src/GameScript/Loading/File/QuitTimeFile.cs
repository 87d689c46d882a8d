/*
 * Stores a timestamp in QuitTime.json as six zero-padded strings, from year down to second. Load,
 * Default and Save(DateTime) all pass the six numbers to GameData.SetQuitDateTime, so memory
 * follows the file. If LoadFile reports failure through its callback, Default writes fixed field
 * values, saves them and supplies them.
 */
using System;
using GameCode.Flie;
using UnityEngine;
using GameCode.Common;
using GameScript.Main.Data;
namespace GameScript.Loading.File{

    public class QuitTimeFile : GameFile<QuitTimeFile>
    {
        
        private const int QUIT_TIME_YEAR=0;

        private const int QUIT_TIME_MONTH=1;

        private const int QUIT_TIME_DAY=2;

        private const int QUIT_TIME_HOUR=3;

        private const int QUIT_TIME_MINUTE=4;

        private const int QUIT_TIME_SECOND=5;

        /// <summary>
        /// LENGHT is the field count LoadFile is asked for; the index constants above fix the field
        /// order.
        /// </summary>
        private const int LENGHT=6;
        
        
        /// <summary>
        /// Parses the literals back into ints so the same values go to both the file and GameData.
        /// </summary>
        public override GlobalJson Default()
        {
            GlobalJson json;
            json.Values=new string[LENGHT];

            json.Values[QUIT_TIME_YEAR]="2000";
            json.Values[QUIT_TIME_MONTH]="01";
            json.Values[QUIT_TIME_DAY]="01";
            json.Values[QUIT_TIME_HOUR]="00";
            json.Values[QUIT_TIME_MINUTE]="00";
            json.Values[QUIT_TIME_SECOND]="00";
           


            int year=int.Parse(json.Values[QUIT_TIME_YEAR]);

            int mouth=int.Parse(json.Values[QUIT_TIME_MONTH]);

            int day=int.Parse(json.Values[QUIT_TIME_DAY]);

            int hour=int.Parse(json.Values[QUIT_TIME_HOUR]);

            int minute=int.Parse(json.Values[QUIT_TIME_MINUTE]);

            int second=int.Parse(json.Values[QUIT_TIME_SECOND]);

            

            Save(json);

            GameData.SetQuitDateTime(year,mouth,day,hour,minute,second);
            



            return json;
        }

        private string fileName="QuitTime.json";

        public override GlobalJson Load()
        {
            GlobalJson res;
            res.Values=new string[1];

            bool error=false;

            Action loadFailCallFunc=()=>{
                Debug.Log("QuitTime文件加载失败!!");
                res=Default();
                error=true;
                return;
            };
            
            // error is read after LoadFile returns, so the fallback counts only if the callback
            // has run by then.
            GlobalJson json=LoadFile(fileName,LENGHT,loadFailCallFunc);
            
            if (!error)
            {
                res=json;
                
            }

            // Each int.Parse throws on a non-numeric field. The numbers are not range-checked here
            // before they go to SetQuitDateTime.
            int year=int.Parse(res.Values[QUIT_TIME_YEAR]);

            int mouth=int.Parse(res.Values[QUIT_TIME_MONTH]);

            int day=int.Parse(res.Values[QUIT_TIME_DAY]);

            int hour=int.Parse(res.Values[QUIT_TIME_HOUR]);

            int minute=int.Parse(res.Values[QUIT_TIME_MINUTE]);

            int second=int.Parse(res.Values[QUIT_TIME_SECOND]);

            
            
            GameData.SetQuitDateTime(year,mouth,day,hour,minute,second);

            
            return res;
        }

        public override void Save(GlobalJson json)
        {
            GlobalJson saveJson;
            saveJson.Values=new string[json.Values.Length];

            for (int i = 0; i < json.Values.Length; i++)
            {
                saveJson.Values[i]=json.Values[i];
            }

            SaveFile(fileName,saveJson);

        }

        /// <summary>
        /// Only the six components are stored, so the DateTime's Kind is lost. Padding turns hour 7
        /// into "07" and year 35 into "0035".
        /// </summary>
        public void Save(DateTime dateTime)
        {
            GlobalJson json;
            json.Values=new string[LENGHT];

            json.Values[QUIT_TIME_YEAR]=dateTime.Year.ToString("0000");
            json.Values[QUIT_TIME_MONTH]=dateTime.Month.ToString("00");
            json.Values[QUIT_TIME_DAY]=dateTime.Day.ToString("00");
            json.Values[QUIT_TIME_HOUR]=dateTime.Hour.ToString("00");
            json.Values[QUIT_TIME_MINUTE]=dateTime.Minute.ToString("00");
            json.Values[QUIT_TIME_SECOND]=dateTime.Second.ToString("00");


            // GameData is updated before the file is written.
            GameData.SetQuitDateTime(dateTime.Year,dateTime.Month,dateTime.Day,dateTime.Hour,dateTime.Minute,dateTime.Second);
            

            Save(json);
        }

        
    }
}
