/*
 * Runs the player's battle screen. StartManager labels the unit and base buttons from the player's
 * race. Update then reads playerBase each frame for gold, queue counts and preparation progress.
 * Update also ends the battle when either base building's health falls to 0 or below, and skips
 * that check once sceneManager.endGame is true. Button handlers only pass orders to playerBase,
 * and OnExitBattle leaves for the main menu.
 */
using System.Collections.Generic;
using CymeRo.System;
using TMPro;
using UnityEngine;

namespace CymeRo.UI
{
    /// <summary>
    /// Меню боя: кнопки заказа юнитов и улучшения базы, золото, конец боя и награда
    /// </summary>
    [AddComponentMenu("CymeRo/UI/UI Manager")]
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Both are assigned from code, not the Inspector; Update dereferences them every frame
        /// from the moment the component runs.
        /// </summary>
        [HideInInspector] public Base playerBase;
        [HideInInspector] public SceneManager sceneManager;
        [Tooltip("Кнопки юнитов")] public List<UIButton> buttonsUnit;
        [Tooltip("Кнопка улучшения базы")] public UIButton buttonBase;
        [Tooltip("Золото")] public TMP_Text goldText;
        [Tooltip("Окно награды")] public GameObject rewardWindow;
        [Tooltip("Опыт базы")] public TMP_Text experienceBaseText;
        [Tooltip("Опыт типов юнитов")] public TMP_Text[] experienceUnitsText;
        [Tooltip("Отметка награды за рекламу")] public GameObject adsMark;
        [Tooltip("Итог боя")] public TMP_Text resultText;
        [Tooltip("Победа (0 - анг., 1 - рус.)")] public string[] victoryNames = { "Victory", "Победа" };
        [Tooltip("Поражение (0 - анг., 1 - рус.)")] public string[] defeatNames = { "Defeat", "Поражение" };

        /// <summary>
        /// Заполнить кнопки по расе игрока и спрятать награду
        /// </summary>
        public void StartManager()
        {
            int language = playerBase.thisUser.GetLanguage();
            UnitRace race = playerBase.thisBase.unitRaces[playerBase.thisBase.numberUnitRace];
            // Button i takes unit type i of the race, so there must be no more buttons than unit
            // types, or the index throws.
            for (int i = 0; i < buttonsUnit.Count; i++)
            {
                buttonsUnit[i].textButton.text = race.unitTypes[i].names[language];
                buttonsUnit[i].textPriceGold.text = playerBase.GetPrice(i).ToString();
                buttonsUnit[i].textPurchase.text = playerBase.GetPreparation(i).ToString();
            }
            buttonBase.textButton.text = race.baseType.names[language];
            rewardWindow.SetActive(false);
        }

        /// <summary>
        /// Обновление: золото, очереди на кнопках, конец боя
        /// </summary>
        private void Update()
        {
            goldText.text = playerBase.gold.ToString();
            List<int> queue = playerBase.queueUnits;
            for (int i = 0; i < buttonsUnit.Count; i++)
            {
                UIButtonBusy busy = buttonsUnit[i].buttonBusy;
                // Counts every queued order of type i, including the one in preparation: a queue
                // of [2, 0, 2] shows 2 on button 2 and 1 on button 0.
                busy.countBusy = queue.FindAll(type => type == i).Count;
                // Head of the queue is in preparation; the timer shows its progress 0..1.
                busy.isBusy = queue.Count > 0 && queue[0] == i;
                // With preparation 4 and timerQueueUnits 1, the timer reads 1 - 1/4 = 0.75;
                // buttons not at the head show 0.
                busy.timer = busy.isBusy ? 1 - playerBase.timerQueueUnits / playerBase.GetPreparation(i) : 0;
            }
            // The level-up price and time change with the base level.
            buttonBase.textPriceGold.text = playerBase.GetLevelUpPrice().ToString();
            buttonBase.textPurchase.text = playerBase.GetLevelUpPreparation().ToString();
            // queueBase serves as a count of pending level-ups: it is shown on the button, and any
            // value above 0 marks the button busy.
            buttonBase.buttonBusy.countBusy = playerBase.queueBase;
            buttonBase.buttonBusy.isBusy = playerBase.queueBase > 0;
            buttonBase.buttonBusy.timer = playerBase.queueBase > 0 ? 1 - playerBase.timerQueueBase / playerBase.GetLevelUpPreparation() : 0;

            // Бой кончается, когда падает здание одной из баз
            if (!sceneManager.endGame && (playerBase.thisBase.health <= 0 || playerBase.enemyBase.thisBase.health <= 0))
            {
                // If both buildings fall in the same frame, the enemy's health at or below 0 makes
                // it a victory.
                bool isVictory = playerBase.enemyBase.thisBase.health <= 0;
                resultText.text = isVictory ? victoryNames[playerBase.thisUser.GetLanguage()] : defeatNames[playerBase.thisUser.GetLanguage()];
                sceneManager.EndGame(isVictory);
                sceneManager.EndGameUnits();
                sceneManager.gameManager.thisUser.AddBattle(isVictory);
            }
        }

        /// <summary>
        /// Показать окно награды
        /// </summary>
        public void VisibledReward(int experienceBase, int[] experienceUnits, bool isRewardAds)
        {
            rewardWindow.SetActive(true);
            experienceBaseText.text = experienceBase.ToString();
            // Runs over the text fields, so experienceUnits needs at least as many entries as
            // experienceUnitsText, or the index throws.
            for (int i = 0; i < experienceUnitsText.Length; i++)
                experienceUnitsText[i].text = experienceUnits[i].ToString();
            adsMark.SetActive(isRewardAds);
        }

        /// <summary>
        /// Кнопка: заказать юнита
        /// </summary>
        public void OnOrderUnit(int numberUnitType)
        {
            playerBase.OrderUnit(numberUnitType);
        }

        /// <summary>
        /// Кнопка: улучшить базу
        /// </summary>
        public void OnLevelUpBase()
        {
            playerBase.OrderLevelUp();
        }

        /// <summary>
        /// Кнопка: выйти из боя в главное меню
        /// </summary>
        public void OnExitBattle()
        {
            GameManager gameManager = sceneManager.gameManager;
            sceneManager.ClearScene();
            // The user is saved after ClearScene and only when not a demo user; the change to
            // MainMenu happens in both cases.
            if (!gameManager.demoUser) gameManager.SaveUser(false);
            gameManager.ChangeMenu(MenuState.MainMenu);
        }
    }
}
