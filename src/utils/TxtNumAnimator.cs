/*
 * Counts a TextMeshPro label from one integer to another with a linear DOTween tween, with the
 * duration and the number of coin pulses set by the size of the change. On each tween update, anim
 * writes the rounded-up value, with thousands grouping or a suffix. When useSound is true, a score
 * loop plays during the count, and on completion the loop stops, the text flashes and a bell
 * plays. When useSound is false, am stays null and all of that is skipped.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace utils {
    public class TxtNumAnimator
    {
        AudioManager am;
        TextMeshProUGUI txt;
        string appendChar;

        int coinSoundCounter = 0;
        
        public TxtNumAnimator(TextMeshProUGUI txt, int from, int to, float delay, System.Action onComplete = null, string appendChar = "", Transform coinGFX = null, bool useSound = true)
        {
           if(useSound) am = AudioManager.Instance;
            this.txt = txt;
            this.txt.text = from.ToString();
            this.appendChar = appendChar;

            int numEval = to - from;
            // A zero change is treated as 1, so the division 13 / numEval below cannot divide by
            // zero.
            if(numEval==0)numEval = 1;

            int coinSoundLoopCounter = 7;

            float time=0;
            // A change of 10 gives 1.0 s and 13 / 10 = 1 pulse. A change of 20 gives 1.0 s and 5
            // pulses. Any change above 26 gives 1.3 s and keeps the default 7 pulses.
            if(numEval <= 13){
                time = numEval * 0.1f;
                coinSoundLoopCounter = 13 / numEval;
            }
            else if(numEval > 13 && numEval <= 26){
                time = numEval * 0.05f;
                coinSoundLoopCounter = 5;
            }
            else
                time = 1.3f;

            DOTween.To(anim, from, to, time).SetDelay(delay).SetEase(Ease.Linear).OnStart(() => {
                if(useSound)am.playSFXLoop(AudioManager.SFX_LOOPS.SCORE);
            }).OnComplete(() => {
                if(useSound)
                {
                    am.stopSFXLoop();
                    FlashText();
                    am.playSFX(AudioManager.SFX.BELL_DING);
                }
                if(onComplete != null) onComplete();
            });
            
            if(coinGFX != null)
            {
                float scale = 1.15f;
                // Each loop scales the coin to 1.15 over 0.13 s, starting after the same delay as
                // the count, and the scale is reset to 1 when the loops finish.
                coinGFX.DOScale(new Vector3(scale, scale, scale), 0.13f).SetDelay(delay).SetLoops(coinSoundLoopCounter).OnComplete(() =>
                {
                    coinGFX.localScale = Vector3.one;
                });
            }
        }

        void FlashText()
        {
            // The text jumps to white and fades back to its current color over half a second.
            txt.DOColor(txt.color, 0.5f).From(Color.white).SetEase(Ease.OutQuad);
        }

        void anim(float increasingScore)
        {
            // Intermediate tween values are rounded up, so 99.2 shows as 100.
            var cscore = Mathf.CeilToInt(increasingScore);
            // "#,0" groups thousands and formats 0 as "0". The suffix path has no grouping.
            txt.text = appendChar == "" ? cscore.ToString("#,0") : cscore.ToString()+appendChar;
        }

    }
}
