/*
 * Persists one integer in CountDownTime.json and hands it to GameData.SetGetEnergyTime on every
 * load, default and save. If LoadFile reports failure through its callback, Default writes "60",
 * saves it and supplies that value.
 */
using System;
using GameCode.Flie;
using UnityEngine;
using GameScript.Main.Data;
namespace GameScript.Loading.File{

    public class CountDownTimeFile : GameFile<CountDownTimeFile>{

        private const int COUNT_DOWN_TIME=0;

        private const int LENGHT=1;
        public override GlobalJson Default()
        {
            GlobalJson json;
            json.Values=new string[LENGHT];

            json.Values[COUNT_DOWN_TIME]="60";

            // Parses the literal back, so GameData receives 60 and matches the saved file.
            int countDownTime=int.Parse(json.Values[COUNT_DOWN_TIME]);

            Save(json);

            GameData.SetGetEnergyTime(countDownTime);

            return json;
        }

        private string fileName="CountDownTime.json";

        public override GlobalJson Load()
        {
            GlobalJson res;
            res.Values=new string[LENGHT];

            bool error=false;

            Action loadFailCallFunc=()=>{
                Debug.Log("PlayerEnergy文件加载失败!!");
                res=Default();
                error=true;
                return;
            };
            
            GlobalJson json=LoadFile(fileName,LENGHT,loadFailCallFunc);
            
            // error is set inside the callback, so the loaded json is used only if that callback
            // has not run by the time LoadFile returns.
            if (!error)
            {
                res=json;
                
            }
            
            // int.Parse throws if the stored entry is not a number.
            GameData.SetGetEnergyTime(int.Parse(res.Values[COUNT_DOWN_TIME]));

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

        public void Save(int countDownTime)
        {
            GlobalJson json;

            json.Values=new string[LENGHT];

            // The "00" format pads to at least two digits: 5 becomes "05" and 120 stays "120", and
            // int.Parse reads both back unchanged.
            json.Values[COUNT_DOWN_TIME]=countDownTime.ToString("00");

            GameData.SetGetEnergyTime(countDownTime);

            Save(json);

        }
        
    }
}
