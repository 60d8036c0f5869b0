/*
 * Restores a game from a cloud record split into string fields: field 0 is the cloud play time,
 * field 2 the base profile, field 4 quest progress, and fields 5 onward one map file each.
 * LoadCloudData compares play times and keeps the local save when the local one has more.
 * Otherwise it rebuilds the profile through LoadBaseCloud, LoadQuestsCloud and LoadMaps, in that
 * order, then reloads and saves the game. The base and quest fields are split on '/' and read in a
 * fixed order through one static cursor, index, which each of those two loaders resets to 0, so
 * where a value sits depends on everything read before it.
 */
using System;
using System.IO;
using UnityEngine;

    public static class OldCloudSaves
    {
        private const char charForSplit = ';';
        /// <summary>
        /// Separator between tokens inside the base and quest fields.
        /// </summary>
        private const char charForSplitInside = '/';
        /// <summary>
        /// Cursor into the token array being read. GetDataFromStringArr advances it and the base
        /// and quest loaders reset it, so reads of two arrays must not be interleaved.
        /// </summary>
        private static int index;

        public static bool LoadCloudData(string[] cloudDataSplit)
        {
            // TimeSpan.Parse throws on a malformed field 0, and that exception is not caught in
            // this method.
            TimeSpan cloudTime = TimeSpan.Parse(cloudDataSplit[0]);
            TimeSpan localTime = SavesManager.Instance.Settings.timeInGame;
            Debug.Log("cloudGameTime=" + cloudTime.ToString() + ", localGameTime=" +
                      localTime.ToString());
            // Only strictly more local play time keeps the local save; on equal times the cloud
            // wins. Returning here leaves the profile and timeInGame untouched.
            if (localTime > cloudTime)
            {
                Debug.Log("Using local saves");
                return false;
            }

            // From here on the cloud data is used. The cloud play time is written before any
            // parsing, and the base-profile catch below writes localTime back if that parse fails.
            Debug.Log("Using cloud saves");
            //loading cloud data
            SavesManager.Instance.Settings.timeInGame = cloudTime;

            Debug.Log("!!Tempest data is started to load");
            try
            {
                Debug.Log("!!Tempest cloud data base");
                // A fresh profile with CheckValues applied is handed to SetProfile, and
                // LoadBaseCloud then overwrites its fields from the cloud tokens.
                SaveDataProfile cloudProfile = new SaveDataProfile();
                cloudProfile.CheckValues();
                SavesManager.Instance.SetProfile(cloudProfile);

                try
                {
                    // If the base record ends early, a parse of the empty token returned past the
                    // end throws. The catch then restores the local play time, calls GLOBAL_LOAD
                    // with all flags set and returns false.
                    LoadBaseCloud(cloudDataSplit[2], cloudProfile);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    SavesManager.Instance.Settings.timeInGame = localTime;
                    H_Core.GLOBAL_LOAD(true, true, true, true);
                    return false;
                }



                Debug.Log("!!Tempest cloud data quests");
                try
                {
                    // Quest and map errors are only logged. Loading goes on with whatever events
                    // or map files were restored before the exception.
                    LoadQuestsCloud(cloudDataSplit[4]);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                if (T_Core.MyShip == null)
                {
                    // A player ship is created only when none exists yet. Its second argument is
                    // drawn from -49999998 to -1.
                    T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex,
                        ConfigPanel.FracIndex, 0, 0, 180f, true, false, 0);
                }

                //maps
                Debug.Log("!!Tempest cloud data map");
                try
                {
                    // Map files are written before SaveLoadUtils.LoadMap fills x and y and
                    // AfterLoadSetup runs with them.
                    LoadMaps(cloudDataSplit);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }


                float x = 0;
                float y = 0;

                SaveLoadUtils.LoadMap(ref x, ref y);
                SaveLoadUtils.AfterLoadSetup(true, true, true, true, x, y);
            }
            catch (InvalidCastException e)
            {
                // Only InvalidCastException is caught at this level. Other exceptions from
                // creating the profile, creating the ship or the map setup reach the caller.
                Debug.LogError(e);
                H_Core.GLOBAL_LOAD(true, true, true, true);
                return false;
            }

            // Reached only after a successful cloud load. The tutorial is marked finished,
            // GLOBAL_LOAD runs with only its third flag set, the game is saved, DisableTimeScale
            // is called, and true tells the caller the cloud data was used.
            SetTutorCloud();

            H_Core.GLOBAL_LOAD(false, false, true, false);
            H_Core.GLOBAL_SAVE();
            H_Core.DisableTimeScale();
            Debug.Log("!!Tempest data is loaded");
            return true;
        }

        /// <summary>
        /// Reads the base profile token by token in a fixed order: first a part of fixed length,
        /// then a tail in which values are read only while tokens remain.
        /// </summary>
        public static void LoadBaseCloud(string cloudDataSplit, SaveDataProfile profile)
        {
            index = 0;
            string[] splitDataToInside = cloudDataSplit.Split(charForSplitInside);

            //respawn
            profile.respawnPosX = CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));
            profile.respawnPosY = CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));
            profile.respawnMap = Int32.Parse(GetDataFromStringArr(splitDataToInside));

            //skills
            profile.skills.repairValue = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.repairLimit = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.healChance = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.healAuto = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.shootDistance = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.shootPrecision = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.artefactEnergy = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.artefactPower = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.sailsManeurity = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.sailsSpeed = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.abordageDefence = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.skills.abordageDamage = int.Parse(GetDataFromStringArr(splitDataToInside));

            //other base events and values
            profile.currentArtefactPower = Int32.Parse(GetDataFromStringArr(splitDataToInside));

            //last visit
            profile.lastVisitedTown = GetDataFromStringArr(splitDataToInside);

            //trophie
            for (int i = 0; i < 10; i++)
            {
                // Counts in the fixed part are 10 trophies, 10 ship HP pairs, 30 achievements, 9
                // fraction values, 64 slots and 1200 items. If any count differs from the record,
                // every later token is read into the wrong field.
                profile.trophyCounter[i] = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            }

            // calender
            profile.map.year = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.map.month = int.Parse(GetDataFromStringArr(splitDataToInside));
            profile.map.day = int.Parse(GetDataFromStringArr(splitDataToInside));

            //bank
            profile.depositAmount = int.Parse(GetDataFromStringArr(splitDataToInside));

            //time
            profile.map.time = CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));

            // ратуша пропускается
            profile.map.currentMapNumber = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            bool unknown = Int32.Parse(GetDataFromStringArr(splitDataToInside)) > 0;

            //doubloon gold
            profile.piastresAmount = int.Parse(GetDataFromStringArr(splitDataToInside));

            //ships hp
            for (int i = 0; i < 10; i++)
            {
                // Case and sails HP alternate per ship, case first, for ships 0 to 9. Ships 10 to
                // 19 come later in the tail in the same pattern.
                profile.shipCaseHP[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
                profile.shipSailsHP[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            //statistics
            profile.statistics.HAWK_far_shoot = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.RAM_hits = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.SPIDER_knipp_canonb = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.SNAKE_pois_canonb = Int32.Parse(GetDataFromStringArr(splitDataToInside));

            profile.statistics.distancePassed = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.questsDone = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.legendsDone = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.totalGold = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.totalTrade = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.canonballsShoot = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.canonballsMiss = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.kills = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.lose = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.abordagesTotal = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.abordagesFailed = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.timesEscaped = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.towersDestroyed = Int32.Parse(GetDataFromStringArr(splitDataToInside));
            profile.statistics.monstersKilled = Int32.Parse(GetDataFromStringArr(splitDataToInside));

            // morale
            for (int i = 0; i < 30; i++)
            {
                profile.achievements.achievementValues[i] = Int32.Parse(GetDataFromStringArr(splitDataToInside));
                if (i == 28)
                {
                    // Achievement 28 also sets morale to 100 minus its value, so a stored 30 gives
                    // morale 70.
                    profile.morale = 100 - profile.achievements.achievementValues[i];
                }
            }

            //fractions points
            for (int i = 0; i < 9; i++)
            {
                profile.fractions.fractionToPlayer[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            //slot equipments
            for (int i = 0; i < 64; i++)
            {
                // Each slot gives its equipment index, plus one bool token only when one of its
                // perk links equals its own index number and it is not an officer slot. The token
                // count therefore depends on the slots in ConfigPanel, and BuyedPerkSlot is
                // written on those slot objects, staying true where no token is read.
                profile.allSlotsEqIndx[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
                var slot = ConfigPanel.Singleton.AllSlots_New[i];

                slot.BuyedPerkSlot = true;
                if (slot.MyPerkLink_1 == slot.Auto_InedxNumber || slot.MyPerkLink_2 == slot.Auto_InedxNumber)
                {
                    if (slot.EquipType != AWE_global.SlotType.Officer_Abordage &&
                        slot.EquipType != AWE_global.SlotType.Officer_Canon &&
                        slot.EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        slot.BuyedPerkSlot = bool.Parse(GetDataFromStringArr(splitDataToInside));
                    }
                }
            }

            //items
            for (int i = 0; i < 1200; i++)
            {
                // Each item takes three tokens (count, product, where), so this loop consumes 3600
                // tokens.
                profile.itemCount[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
                profile.itemProduct[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
                profile.itemWhere[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            // Counts the tokens left after the fixed part. With exactly 5 left, they are scanned
            // for one containing the marker, and nothing after them is read. If none matches, the
            // scan reaches the end and the next check returns.
            int offset = splitDataToInside.Length - index;
            bool moreData = false;
            bool evenMoreData = false;

            if (offset == 5)
            {
                while (index < splitDataToInside.Length)
                {
                    if (GetDataFromStringArr(splitDataToInside).Contains("chptd1"))
                    {
                        // A matching token unlocks the DLC flags and rechecks quest activation,
                        // then returns before teamPay and the later sections.
                        SavesManager.Profile.purchases.dlc_unlock = 1;
                        H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                        H_Core.CheckQuestsActivation();
                        return;
                    }
                }
            }

            if (index >= splitDataToInside.Length) return;
            // From here every value is guarded by an end check. A record that stops anywhere in
            // the tail leaves the remaining fields with the values the fresh profile had.
            profile.teamPay = Int32.Parse(GetDataFromStringArr(splitDataToInside));

            //analitics
            if (moreData)
            {
                if (index >= splitDataToInside.Length) return;
                profile.analitics.battlesLost = Int32.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.battlesStarted = Int32.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.artefactsCount = Int32.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.mapsPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.shipsPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.legendsPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.fullVersionPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.noAdsPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.purchases.wasGoldPurchased = 1 == int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.purchaseSum = CommonUtils.ParseFloat(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            //totems
            for (int i = 0; i < 20; i++)
            {
                if (index >= splitDataToInside.Length) return;
                // teamPay is followed by 20 totem buffs, then HP for ships 10 to 19 as case and
                // sails pairs.
                profile.totemBuffs[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            for (int i = 10; i < 20; i++)
            {
                if (index >= splitDataToInside.Length) return;
                profile.shipCaseHP[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
                if (index >= splitDataToInside.Length) return;
                profile.shipSailsHP[i] = int.Parse(GetDataFromStringArr(splitDataToInside));
            }

            // Past the end the reader returns an empty string, so on a record that ends after the
            // ship HP this comparison is just false. Here the token must equal the marker exactly,
            // unlike the Contains test used for a 5-token tail.
            if (GetDataFromStringArr(splitDataToInside) == "chptd1")
            {
                SavesManager.Profile.purchases.dlc_unlock = 1;
                H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                H_Core.CheckQuestsActivation();
            }

            if (evenMoreData)
            {
                float purchaseTime;
                if (float.TryParse(GetDataFromStringArr(splitDataToInside), out purchaseTime))
                {
                    profile.purchases.doublePiastresTimeRemains = purchaseTime;
                }

                //load save time
                DateTime value;
                if (DateTime.TryParse(GetDataFromStringArr(splitDataToInside), out value))
                {
                    profile.saveDate = value;
                }
            }
        }

        /// <summary>
        /// Marks the tutorial finished and, when the global map is not shown, turns on both camera
        /// rotation inputs.
        /// </summary>
        private static void SetTutorCloud()
        {
            SavesManager.Profile.tutorialFinished = true;
            if (!NewGlobalMap.MapShowed)
            {
                H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
                H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
            }
        }

        /// <summary>
        /// Restores event state in the order of Events.Singletone.NewEventsList, so the record has
        /// to list events in that order, with the same script steps per event.
        /// </summary>
        public static void LoadQuestsCloud(string cloudDataSplit)
        {
            index = 0;
            string[] splitQuests = cloudDataSplit.Split(charForSplitInside);

            foreach (NewEvent ev in Events.Singletone.NewEventsList)
            {
                Debug.Log(ev.ToString());

                if (splitQuests.Length < index) return;

                // Stops at the first event whose first token is missing or not an integer (past
                // the end the reader yields an empty string). That event and all later ones keep
                // their current state.
                if (!Int32.TryParse(GetDataFromStringArr(splitQuests), out int exeValue)) return;

                ev.EXE.Set(exeValue);
                ev.debug_EXE = ev.EXE.Get();
                // After the EXE token come five fixed tokens: ENABLE, days to block, days to
                // unblock, then two booleans for the journal flag and map visibility.
                // Boolean.Parse throws on anything other than true or false text.
                ev.ENABLE.Set(Int32.Parse(GetDataFromStringArr(splitQuests)));
                ev.DaysTo_Block.Set(Int32.Parse(GetDataFromStringArr(splitQuests)));
                ev.DaysTo_Unblock.Set(Int32.Parse(GetDataFromStringArr(splitQuests)));
                ev.NewQwestInJournal = Boolean.Parse(GetDataFromStringArr(splitQuests));
                ev.ShowOnMap = Boolean.Parse(GetDataFromStringArr(splitQuests)); //show on map

                for (int i = 0; i < ev.SCR.Count; i++)
                {
                    // Visual components of steps after the current EXE are hidden, so EXE 2 hides
                    // steps 3 onward; earlier steps are left as they are.
                    if (ev.SCR[i].visualComponent != null && i > ev.EXE.Get())
                        ev.SCR[i].visualComponent.SetActive(false);

                    // A step reads an int token only when its saved param is not -1 before
                    // loading. It then does the same for its journal param, then reads one token
                    // per param_bool entry, so the current state decides how many tokens each step
                    // takes.
                    if (ev.SCR[i].param_int_save != -1)
                    {
                        ev.SCR[i].param_int_save.Set(Int32.Parse(GetDataFromStringArr(splitQuests)));
                    }

                    if (ev.SCR[i].param_journ_save != -1)
                    {
                        ev.SCR[i].param_journ_save
                            .Set(Int32.Parse(GetDataFromStringArr(splitQuests)));
                    }

                    if (ev.SCR[i].param_bool.Count <= 0) continue;
                    for (int j = 0; j < ev.SCR[i].param_bool.Count; j++)
                    {
                        ev.SCR[i].param_bool[j] = Boolean.Parse(GetDataFromStringArr(splitQuests));
                    }
                }
            }
        }

        /// <summary>
        /// Writes each field from index 5 onward to its own file, numbered by appending the map
        /// number after "nw_save1". Field 5 goes to nw_save10.save and field 6 to nw_save11.save.
        /// </summary>
        public static void LoadMaps(string[] cloudDataSplit)
        {
            //maps start from index 5
            for (int i = 5; i < cloudDataSplit.Length; i++)
            {
                int number = i - 5;
                // Empty fields are skipped, which leaves any existing file for that map unchanged.
                if (!String.IsNullOrEmpty(cloudDataSplit[i]))
                {
                    string fileName = SaveLoadUtils.GetPersistentFilePath("nw_save1" + number + ".save");
                    try
                    {
                        // FileMode.Create replaces an existing file. If the field is not valid
                        // Base64 or the write fails, the catch writes the raw field text to the
                        // same file instead.
                        byte[] barr = System.Convert.FromBase64String(cloudDataSplit[i]);
                        using (FileStream fs = new FileStream(fileName, FileMode.Create))
                        {
                            using (BinaryWriter writer = new BinaryWriter(fs))
                            {
                                writer.Write(barr);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Cloud load maps exception: " + e);
                        File.WriteAllText(fileName, cloudDataSplit[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next token and advances index. Past the end it returns an empty string
        /// without advancing, so index never exceeds the array length.
        /// </summary>
        private static string GetDataFromStringArr(string[] stringArr)
        {
            if (index >= stringArr.Length) return "";
            string data = stringArr[index];
            index++;
            return data;
        }
    }
