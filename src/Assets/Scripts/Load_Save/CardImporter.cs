using Assets.Scripts.Load_Save;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Load_Save
{
    public class CardImporter
    {
        public WWW w;

        public void Initialize()
        {
            // Each call overwrites CardManager.TEXT, so files load one after another, never in
            // parallel; order here is deck fill order.
            LoadCategoryFile("Family.txt", CardManager.CardCategory.Family);
            LoadCategoryFile("Adult.txt", CardManager.CardCategory.Adult);
            LoadCategoryFile("Naughty.txt", CardManager.CardCategory.Naughty);
            LoadCategoryFile("Couple.txt", CardManager.CardCategory.Couple);
            LoadCategoryFile("Halloween.txt", CardManager.CardCategory.Halloween);
        }

        public void LoadCategoryFile(string file, CardManager.CardCategory category)
        {
            //Obtain the full path of the cards to load in 
            GameControl.FILE_PATH_RESOURCES = Application.dataPath + "/StreamingAssets/";
            // The path is rebuilt from scratch on every call, so the file name is appended only
            // once.
            GameControl.FILE_PATH_RESOURCES += file;

            //If we are on Android, the paths are obtained differently.
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the streaming assets sit inside the packed app, so they are read
                // through WWW, not the file system.
                GameControl.FILE_PATH_RESOURCES = "jar:file://" + Application.dataPath + "!/assets/" + file;
                CardManager.www = new WWW(GameControl.FILE_PATH_RESOURCES);
                while (!CardManager.www.isDone) ;
                // Encoding must match the non-Android branch or the same file would decode
                // differently per platform.
                CardManager.TEXT = Encoding.UTF7.GetString(CardManager.www.bytes, 0, CardManager.www.bytes.Length);
                CardManager.www.Dispose();
            }
            else //Otherwise proceed as normal.
            {
                CardManager.TEXT = System.IO.File.ReadAllText(GameControl.FILE_PATH_RESOURCES, Encoding.UTF7);
            }

            // Brackets and pipes all act as separators, so no card text may contain them.
            string[] result = CardManager.TEXT.Split(new char[] { '[', ']', '|' }); //Split the entire file content into its entries

            List<string> resultsList = new List<string>();

            for (int i = 0; i < result.Length; i++)
            {
                // Whitespace-only pieces between separators are dropped, so the fixed offsets
                // below count only real fields.
                if (result[i].Trim().Length > 0)
                {
                    // Kept entries are not trimmed, so a marker with surrounding spaces or
                    // newlines will not equal "New_Card".
                    resultsList.Add(result[i]);
                }
            }


            for (int i = 0; i < resultsList.Count; i++)
            {
                //Create a new card from the results

                if (resultsList[i] == "New_Card")
                {
                    Card newCard = CardManager.CreateCard("None", CardManager.CardCategory.Family, 60, 10); //Create a default parameter Card
                    newCard.cardCategory = category;//Categorize the card
                    // A card takes the four entries after its marker: time, points, English,
                    // Swedish; a non-numeric time or points throws FormatException.
                    newCard.time = int.Parse(resultsList[i + 1]); //Set the Card.Time
                    newCard.points = int.Parse(resultsList[i + 2]); //Set the Card.Points
                    newCard.engDescription = resultsList[i + 3]; //Set the Card English description
                    newCard.sweDescription = resultsList[i + 4]; //Set the Card Swedish Description

                    // Add our new card to the deck of its category.
                    if (category == CardManager.CardCategory.Family)
                    {
                        CardManager.AddFamilyCard(newCard);
                    }
                    else if (category == CardManager.CardCategory.Adult)
                    {
                        CardManager.AddAdultCard(newCard);
                    }
                    else if (category == CardManager.CardCategory.Naughty)
                    {
                        CardManager.AddNaughtyCard(newCard);
                    }
                    else if (category == CardManager.CardCategory.Couple)
                    {
                        CardManager.AddCoupleCard(newCard);
                    }
                    else if (category == CardManager.CardCategory.Halloween)
                    {
                        CardManager.AddHalloweenCard(newCard);
                    }
                }
            }
        }

    }
}
