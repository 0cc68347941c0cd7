/*
 * Holds the UI strings for one language and returns them by key. The constructor fills the table
 * through LoadData, which clears it and then adds a fixed set of entries chosen by the language
 * passed in. Portuguese has its own set, and every other language falls through to English. The
 * title screen and tutorial build an instance from Application.systemLanguage and then read
 * strings with GetText. Calling LoadData again replaces the whole table, so an instance holds only
 * one language at a time.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// A plain C# class, not a MonoBehaviour, so scripts create it with new instead of attaching it
    /// to a GameObject.
    /// </summary>
    public class LocalizationData
    {
        /// <summary> 
        /// The dictionary contains all the localized texts for the player. It can only hold one localization language at a time
        /// </summary> 
        private System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();

        /// <summary> 
        /// Constructor
        /// </summary> 
        /// <param name="language">The language that will be loaded into the dictionary</param>
        public LocalizationData(SystemLanguage language)
        {
            // Delegates entirely to LoadData, so a newly built instance already holds a complete
            // language set.
            LoadData(language);
        }

        /// <summary> 
        /// Returns a key's corresponding text
        /// </summary> 
        /// <param name="key">Key to look up for text</param>
        public string GetText(string key)
        {
            // Walks the entries in order and compares each key with string.Equals, which is an
            // ordinal, case-sensitive match. When no key matches, FirstOrDefault yields a default
            // KeyValuePair whose Value is null, so callers get null rather than an exception. For
            // example, GetText("Yes") returns null because only "yes" is stored, and a null key
            // also returns null.
            return this.dictionary.FirstOrDefault(t => t.Key.Equals(key)).Value;
        }

        /// <summary> 
        /// Load a new language into the dictionary erasing the language in
        /// it currently
        /// </summary> 
        /// <param name="language">The new language to load into the 
        /// dictionary</param>
        public void LoadData(SystemLanguage language)
        {
            // Clearing first is required because Dictionary.Add throws on a duplicate key. Loading
            // a second language on top of the first would fail at the first repeated key, btnnext.
            this.dictionary.Clear();

            // Only Portuguese has its own branch. Any other SystemLanguage value, including
            // Unknown, reaches default and gets English.
            switch (language)
            {
                // Both branches must add the same keys. Callers use the result without checking
                // for null, so a key added in only one branch would come back null only in the
                // other language.
                case SystemLanguage.Portuguese:
                    dictionary.Add("btnnext", "Próximo");
                    // The step_ keys are never requested literally. Tutorial.setStep builds them
                    // as "step_" plus the TutorialStep member name, so each key must match an enum
                    // name exactly; for example, GuiBars looks up step_GuiBars.
                    dictionary.Add("step_Begin", "O objetivo é salvar as pessoas! Movimente o bombeiro na escada tocando no lado direito da tela.");
                    dictionary.Add("step_MovingLadder", "Pratique o movimento salvando algumas pessoas!");
                    dictionary.Add("step_HoseExplanation", "Para controlar o fogo é necessário utilizar o toque no lado esquerdo da tela.");
                    dictionary.Add("step_MovingHose", "Pratique o uso da mangueira para apagar o fogo!");
                    dictionary.Add("step_MovingBoth", "Pratique a vontade com os dois bombeiros. Quanto mais próximo do fogo, mais o bombeiro perde vida!");
                    dictionary.Add("step_GuiItems", "Agora para a interface.");
                    dictionary.Add("step_GuiPanel", "No canto superior esquerdo está o painel com o nível atual e pontuação.");
                    dictionary.Add("step_GuiPeople", "Logo abaixo do painel temos da esquerda para a direita a lista de pessoas a salvar e no fim da lista em rosa a lista de perdas permitidas em cada nível.");
                    dictionary.Add("step_GuiBars", "Abaixo da lista de pessoas estão as barras que indicam a quantidade de água e a vida do bombeiro da direita.");
                    dictionary.Add("step_GuiButtons", "No centro temos os botões de pausa e bônus sendo o azul para renovar a barra de água e o verde para renovar a vida do bombeiro.");
                    dictionary.Add("step_GuiButtonsVideo", "O custo de utilizar os botões é assistir um vídeo de propaganda no final do nível. Acumule pontos para reativar os botões!");
                    dictionary.Add("step_End", "Isso conclui o tutorial. Hora de ser herói e salvar pessoas!");
                    // quitTutorial and btnnext are read once, in Tutorial.Start, to label its exit
                    // and next buttons.
                    dictionary.Add("quitTutorial", "Fechar Tutorial");
                    dictionary.Add("icon_peopleLost", "Pessoas que podem ser perdidas neste nível. Tente não perder nenhuma!");
                    dictionary.Add("icon_peopleToSave", "Pessoas que faltam salvar para terminar este nível.");
                    dictionary.Add("icon_peopleSaved", "Pessoas já salvas neste nível.");
                    dictionary.Add("startgame", "Modo Fácil");
                    dictionary.Add("startgameHard", "Modo Bombeiro");
                    // The 5000 in this text matches the high-score threshold that TitleScreen uses
                    // to enable hard mode. The two are separate literals, so changing one does not
                    // change the other.
                    dictionary.Add("startgameHard_unlock", "(faça 5000 pontos para destrancar)");
                    // The key is spelled tutotial here and in TitleScreen, and the two must match
                    // character for character.
                    dictionary.Add("tutotial", "Tutorial");
                    dictionary.Add("level", "Nível");
                    dictionary.Add("score", "Pontos");
                    dictionary.Add("high_score", "Recorde");
                    dictionary.Add("paused", "Pausa");
                    dictionary.Add("gameQuality", "Qualidade visual");
                    dictionary.Add("resume", "Continuar");
                    dictionary.Add("level_finished", "Nível Concluído");
                    dictionary.Add("people_saved", "Pessoas salvas");
                    dictionary.Add("people_lost", "Pessoas perdidas");
                    dictionary.Add("bonus_points", "Pontos bônus");
                    dictionary.Add("next_level", "Próximo Nível");
                    dictionary.Add("gameover", "Fim de Jogo");
                    dictionary.Add("final_score", "Pontuação Final");
                    dictionary.Add("restart", "Reinício");
                    dictionary.Add("continue", "Continuar");
                    dictionary.Add("quit_game_int", "Sair do jogo?");
                    dictionary.Add("yes", "Sim");
                    dictionary.Add("no", "Não");
                    break;

                // The English set uses the same keys as the Portuguese branch, in the same order.
                default:
                    dictionary.Add("btnnext", "Next");
                    dictionary.Add("step_Begin", "The game objective is to save people! Move the firefighter on the ladder by tapping on the right side of the screen.");
                    dictionary.Add("step_MovingLadder", "Practice by saving some people!");
                    dictionary.Add("step_HoseExplanation", "To put out the fire you need to touch que left side of the screen.");
                    dictionary.Add("step_MovingHose", "Practice hose control to put away the fire!");
                    dictionary.Add("step_MovingBoth", "Practice at will with both firefighters. The closer to the fire faster you loose life.");
                    dictionary.Add("step_GuiItems", "Now on the interface.");
                    dictionary.Add("step_GuiPanel", "On the left side upper corner is the panel with current level and score.");
                    dictionary.Add("step_GuiPeople", "Directly below the panel is the people list. From left to right the people to save and in pink the people that you can loose.");
                    dictionary.Add("step_GuiBars", "Below there's the water level bar and the health bar.");
                    dictionary.Add("step_GuiButtons", "On the upper center we have the bonus buttons. The blue one to restore water and the green to restore health.");
                    dictionary.Add("step_GuiButtonsVideo", "The cost for using the bonus buttons is to watch a video ad at the end of the level. Get points to reactivate the buttons!");
                    dictionary.Add("step_End", "That concludes our tutorial!");
                    dictionary.Add("quitTutorial", "Quit Tutorial");
                    dictionary.Add("icon_peopleLost", "People that can be lost before gameover. Try not to loose anyone!");
                    dictionary.Add("icon_peopleToSave", "People remaining to save.");
                    dictionary.Add("icon_peopleSaved", "People already saved.");

                    dictionary.Add("startgame", "Easy Mode");
                    dictionary.Add("startgameHard", "Firefighter Mode");
                    dictionary.Add("startgameHard_unlock", "(get 5000 points to unlock)");
                    dictionary.Add("tutotial", "Tutorial");
                    dictionary.Add("level", "Level");
                    dictionary.Add("score", "Score");
                    dictionary.Add("high_score", "High Score");
                    dictionary.Add("paused", "Paused");
                    dictionary.Add("gameQuality", "Quality");
                    dictionary.Add("resume", "Resume");
                    dictionary.Add("level_finished", "Level Finished");
                    dictionary.Add("people_saved", "People saved");
                    dictionary.Add("people_lost", "People lost");
                    dictionary.Add("bonus_points", "Bonus points");
                    dictionary.Add("next_level", "Next level");
                    dictionary.Add("gameover", "Gameover");
                    dictionary.Add("final_score", "Final Score");
                    dictionary.Add("restart", "Restart");
                    dictionary.Add("continue", "Continue");
                    dictionary.Add("quit_game_int", "Quit game?");
                    dictionary.Add("yes", "Yes");
                    dictionary.Add("no", "No");
                    break;
            }
        }
    }
}
