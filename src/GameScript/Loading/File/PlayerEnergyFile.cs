/*
 * Persists the player's energy as one string in PlayerEnergy.json and passes it to
 * GameData.SetEnergy on every load, default and save. If LoadFile reports failure through its
 * callback, Default writes "050", saves it and supplies that value.
 */
using System;
using GameCode.Common;
using GameCode.Flie;
using UnityEngine;
using GameScript.Global;
using GameScript.Main.Data;
namespace GameScript.Loading.File{

    public class PlayerEnergyFile : GameFile<PlayerEnergyFile>
    {
        private const int ENERGY_NUMBER=0;

        private const int LENGHT=1;

        public override GlobalJson Default()
        {
            
            GlobalJson json;
            json.Values=new string[LENGHT];

            // "050" parses to 50; the three-digit text matches the "000" format Save(int) writes.
            json.Values[ENERGY_NUMBER]="050";

            int energy=int.Parse(json.Values[ENERGY_NUMBER]);

            Save(json);

            GameData.SetEnergy(energy);

            return json;
        }

        private string fileName="PlayerEnergy.json";

        public override GlobalJson Load()
        {
            GlobalJson res;
            res.Values=new string[1];

            bool error=false;

            Action loadFailCallFunc=()=>{
                Debug.Log("PlayerEnergy文件加载失败!!");
                res=Default();
                error=true;
                return;
            };
            
            GlobalJson json=LoadFile(fileName,LENGHT,loadFailCallFunc);
            
            // The loaded json is used only if the failure callback has not set error by the time
            // LoadFile returns.
            if (!error)
            {
                res=json;
                
            }
            
            
            // int.Parse throws if the stored entry is not a number.
            GameData.SetEnergy(int.Parse(res.Values[ENERGY_NUMBER]));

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

        public void Save(int energyNumber)
        {
            GlobalJson json;
            json.Values=new string[LENGHT];

            // Pads to at least three digits: 7 becomes "007" and 1234 stays "1234".
            json.Values[ENERGY_NUMBER]=energyNumber.ToString("000");

            GameData.SetEnergy(energyNumber);


            Save(json);
        }

        

    }
}
