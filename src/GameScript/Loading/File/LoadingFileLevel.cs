/*
 * Stores progress for 100 levels in Level.json as "star_status" strings and rebuilds
 * GameData.LevelMessages from them on load. Default gives the first entry status 1 and every other
 * entry status 0, then saves. Save() turns LevelMessages back into strings and writes them, so
 * LevelMessages and the file stay in step.
 */
using System;
using GameCode.Flie;
using UnityEngine;

namespace GameScript.Loading.File{

    public class LoadingFileLevel : GameFile<LoadingFileLevel>
    {
        /// <summary>
        /// LENGHT sets both the entry count LoadFile expects and the size of LevelMessages.
        /// </summary>
        private const int LENGHT=100;
        /// <summary>
        /// Builds LevelMessages directly as well as the json, so both describe the same state: star
        /// 0 everywhere and status 1 only at index 0.
        /// </summary>
        public override GlobalJson Default()
        {
            GlobalJson json;

            json.Values=new string[LENGHT];

            for (int i = 0; i < LENGHT; i++)
            {
                if (i==0)
                {
                    json.Values[i]="0_1";
                }else{
                    json.Values[i]="0_0";
                }
            }

            Save(json);

            
            
            Main.Data.GameData.LevelMessages=new Main.Data.GameData.LevelMessage[LENGHT];
            
            for (int i = 0; i < Main.Data.GameData.LevelMessages.Length; i++)
            {
                Main.Data.GameData.LevelMessages[i]=new Main.Data.GameData.LevelMessage();
                Main.Data.GameData.LevelMessages[i].Star=0;
                Main.Data.GameData.LevelMessages[i].Status=0;
            }

            Main.Data.GameData.LevelMessages[0].Status=1;

            return json;
        }

        private string fileName="Level.json";

        public override GlobalJson Load()
        {
            GlobalJson res;
            // Replaced either by Default's result inside the callback or by the loaded json.
            res.Values=new string[1];

            bool error=false;

            Action loadFailCallFunc=()=>{
                Debug.Log("Paramemter文件加载失败!!");
                res=Default();
                error=true;
                return;
            };
            
            GlobalJson json=LoadFile(fileName,LENGHT,loadFailCallFunc);
            
            if (!error)
            {
                res=json;
                
            }

            // LevelMessages is reallocated on each load, so messages from an earlier load are
            // dropped.
            Main.Data.GameData.LevelMessages=new Main.Data.GameData.LevelMessage[LENGHT];
            
            

            for (int i = 0; i < res.Values.Length; i++)
            {
                // For example, "2_1" splits into star 2 and status 1. TryParse leaves 0 when it
                // fails, so a bad part is logged and read as 0.
                string[] numbers=res.Values[i].Split('_');
                int star=0;
                if (!int.TryParse(numbers[0],out star))
                {
                    Debug.Log("解析失败");
                }

                int status=0;

                if (!int.TryParse(numbers[1],out status))
                {
                    Debug.Log("解析失败后");
                }

                Main.Data.GameData.LevelMessages[i]=new Main.Data.GameData.LevelMessage();
                Main.Data.GameData.LevelMessages[i].Status=status;
                Main.Data.GameData.LevelMessages[i].Star=star;
                
            }

            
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
        /// Requires LevelMessages to hold at least LENGHT entries. For example, Star 3 with Status
        /// 1 becomes "3_1".
        /// </summary>
        public void Save()
        {
            GlobalJson json;
            json.Values=new string[LENGHT];

            for (int i = 0; i < LENGHT; i++)
            {
                json.Values[i]=Main.Data.GameData.LevelMessages[i].Star.ToString("0")+"_"+Main.Data.GameData.LevelMessages[i].Status.ToString("0");
            }
            Save(json);
        }
    }
}
