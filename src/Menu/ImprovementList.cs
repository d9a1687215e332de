/*
 * Builds the menu's list of stat bonuses as rows of typed cells. SpawnString adds an amount to the
 * cell that already shows that stat type, or claims a free cell, spawning a new row prefab under
 * contentObject when no row has room. It then copies the stat's names from dataString and rewrites
 * the cell text from the new total. The running total is kept only in the cell's text, so each
 * call parses it back before adding. ClearList destroys the spawned rows, hides the heading object
 * and empties the row list.
 */
using System.Collections.Generic;
using UnityEngine;
using CymeRo.DB;

namespace CymeRo.Menu
{
    [AddComponentMenu("IPO N7 and guild Zalreria/Menu/Improvement List")]
    public class ImprovementList : MonoBehaviour
    {
        [Tooltip("Имя панели")] public GameObject nameObject;
        [Tooltip("Префаб строки улучщения")] public GameObject improvementStringPrefab;
        /// <summary>
        /// Rows spawned so far, in the order they are scanned; SpawnString appends to it and
        /// ClearList empties it.
        /// </summary>
        [Tooltip("Список строк улучшений")] public List<ImprovementString> improvementStrings;
        [Tooltip("Объект контента (хранилище строк)")] public Transform contentObject;
        /// <summary>
        /// Lookup table matched on typeImprovement to give a cell its names; if no entry matches,
        /// the cell keeps whatever names it had.
        /// </summary>
        [Tooltip("Данные строки")] public DataString[] dataString;

        // Спавн строки
        public void SpawnString(User curUser, DataString.TypeImprovement typeImprovement, float countStats, TypeValue typeValue, bool isInt, bool isPercent)
        {
            // Cell index within the chosen row; it stays 0 when a new row is spawned, so a new
            // row's stat goes into its first cell.
            int indexImprovenemt = 0;
            float countImprovenemt = 0;

            // Stays true while no cell has been chosen; it also ends the outer loop once a row is
            // picked.
            bool isFixedString = true;
            ImprovementString curImprovementString = new ImprovementString();
            // Поиск и добавление данных в существующую строку
            for (int i = 0, c = improvementStrings.Count; i < c && isFixedString; i++)
            {
                curImprovementString = improvementStrings[i];

                // Поиск пустой ячейки для формирования строки
                for (int w = 0; w < curImprovementString.busyCell; w++)
                {
                    // Поиск существующих данных для дополнения строки
                    if (typeImprovement == curImprovementString.typeDataString[w])
                    {
                        indexImprovenemt = w;
                        isFixedString = false;
                        // The running total is read back from the displayed text, without its sign
                        // and percent; a whole percent is scaled back to a fraction.
                        countImprovenemt = float.Parse(curImprovementString.countText[w].text.Trim('+', '-', '%'));
                        if (isInt && isPercent) { countImprovenemt = countImprovenemt / 100; }
                        break;
                    }
                }

                // A row with no cell of this type but with room claims its next free cell. Rows
                // are taken in list order, so the first row with room is used, and a matching cell
                // in a later row is not reached.
                if (isFixedString && curImprovementString.busyCell < curImprovementString.maxCell)
                {
                    isFixedString = false;
                    indexImprovenemt = curImprovementString.busyCell;
                    curImprovementString.busyCell++;
                }
            }

            // Создание новой строки
            if (isFixedString)
            {
                // Reached only when every existing row is full; the new row is bound to the user
                // and added to the scan list.
                curImprovementString = Instantiate(improvementStringPrefab, contentObject).GetComponent<ImprovementString>();
                curImprovementString.busyCell++;

                curImprovementString.thisUser = curUser;
                curImprovementString.enabled = true;

                improvementStrings.Add(curImprovementString);
            }

            curImprovementString.typeDataString[indexImprovenemt] = typeImprovement;

            for (int i = 0; i < dataString.Length; i++)
            {
                if (curImprovementString.typeDataString[indexImprovenemt] == dataString[i].typeImprovement)
                {
                    if (indexImprovenemt == 0) { curImprovementString.namesStringCellOne = dataString[i].namesString; }
                    // Only cells 0 and 1 receive names, and the language refresh runs only when
                    // cell 1 is filled.
                    if (indexImprovenemt == 1) { curImprovementString.namesStringCellTwo = dataString[i].namesString; curImprovementString.ChangeLanguage(curUser.GetLanguage()); }
                }
            }

            // A new cell starts from 0, so its total is just countStats. Worked example: an
            // existing "+15%" with isInt and isPercent parses to 15, becomes 0.15, and adding 0.05
            // gives 0.2.
            countImprovenemt = (countImprovenemt + countStats);

            // Комментарий
            string finalString = "";

            // The sign is a display prefix only; the reader trims it, so repeated deduct calls add
            // to the unsigned total.
            if (typeValue == TypeValue.adding) { finalString = "+"; }
            if (typeValue == TypeValue.deduct) { finalString = "-"; }

            if (isInt)
            {
                // Continuing the example, 0.2 becomes 20 and the cell shows "+20%".
                if (isPercent) { countImprovenemt = countImprovenemt * 100; }
                // The int path rounds the total to a whole number after scaling.
                finalString = finalString + Mathf.RoundToInt(countImprovenemt);
            }
            else
            {
                // Non-integer values get two decimals, e.g. 1.5 shows as "1.50"; in this path a
                // percent is not multiplied by 100.
                finalString = finalString + string.Format("{0:N2}", countImprovenemt);
            }

            if (isPercent) { finalString = finalString + "%"; }

            // Добавляем комментарий
            curImprovementString.countText[indexImprovenemt].text = finalString;

            // Включаем/выключаем панель
            if (improvementStrings.Count != 0 && !nameObject.activeSelf)
            {
                // The heading appears as soon as at least one row exists.
                nameObject.SetActive(true);
                return;
            }

            if (improvementStrings.Count == 0 && nameObject.activeSelf)
            {
                nameObject.SetActive(false);
                return;
            }
        }

        // Очистка списка
        public void ClearList()
        {
            // The count is taken once, and Destroy is delayed by 0.03 seconds, so the children
            // stay in place and every index stays valid during the loop.
            int childCount = contentObject.childCount;

            for (int i = 0; i < childCount; i++)
            {
                Destroy(contentObject.GetChild(i).gameObject, 0.03f);
            }

            nameObject.SetActive(false);
            // The list is emptied at once, even though the row objects last until the delayed
            // Destroy runs.
            improvementStrings.Clear();
        }

        [global::System.Serializable]
        public class DataString
        {
            [Tooltip("Имя данных")] public string nameData;
            [Tooltip("Тип улучшения")] public TypeImprovement typeImprovement;
            [Tooltip("Имена строки (0 - анг., 1 - рус.)")] public string[] namesString;

            /// <summary>
            /// Stat kinds that a row cell can show; SpawnString matches on these values both in the
            /// cells and in dataString.
            /// </summary>
            public enum TypeImprovement
            {
                [Tooltip("Атака")] attack,
                [Tooltip("Защита")] armor,
                [Tooltip("Здоровье")] health,
                [Tooltip("Уворот")] dodge,
                [Tooltip("Цена")] price,
                [Tooltip("Подготовка")] preparation,
                [Tooltip("Скорость атаки")] speedAttack,
                [Tooltip("Скорость бега")] speedMove
            }
        }

        public enum TypeValue
        {
            [Tooltip("Прибавляем")] adding,
            [Tooltip("Отнимаем")] deduct
        }
    }
}
