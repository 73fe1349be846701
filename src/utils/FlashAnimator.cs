/*
 * Animates a BetterImage material property with DOTween. The tween starts in each class's
 * constructor and runs the optional callback when it completes. FlashAnimator tweens the
 * brightness slot from 6 down to 1 over 0.75 seconds and plays a tinkle click when the tween
 * starts. HSBAnimator tweens a slot chosen by the caller from 1 to endVal.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace utils
{

    public class FlashAnimator
    {
        /// <summary>
        /// These are slot indices passed to SetMaterialProperty; this class uses only BRIGHTNESS.
        /// </summary>
        const int HUE = 0;
        const int SATURATION = 1;
        const int BRIGHTNESS = 2;

        private TheraBytes.BetterUi.BetterImage img;

        public FlashAnimator(TheraBytes.BetterUi.BetterImage img, float delay = 0f, Action onComplete = null)
        {
            this.img = img;
            DOTween.To(FlashIn, 6f, 1f, 0.75f).SetDelay(delay).SetEase(Ease.OutQuad).OnStart(() => AudioManager.Instance.playClick(AudioManager.CLICKS.FLASH_TINKLE)).OnComplete(() => {
                if (onComplete != null) onComplete();
            });
        }

        void FlashIn(float value)
        {
            img.SetMaterialProperty(BRIGHTNESS, value);
        }       

        
    }

    public class HSBAnimator
    {
        public const int HUE = 0;
        public const int SATURATION = 1;
        public const int BRIGHTNESS = 2;
        private TheraBytes.BetterUi.BetterImage img;
        private int type;
        /// <summary>
        /// type selects the slot through the HUE, SATURATION or BRIGHTNESS index, and speed is
        /// passed to DOTween as the tween duration in seconds.
        /// </summary>
        public HSBAnimator(int type, TheraBytes.BetterUi.BetterImage img, float endVal, float speed, float delay = 0f, Action onComplete = null)
        {
            this.type = type;
            this.img = img;
            DOTween.To(Anim, 1f, endVal, speed).SetDelay(delay).SetEase(Ease.OutQuad).OnComplete(() => { if (onComplete != null) onComplete(); });
        }

        void Anim(float value)
        {
            img.SetMaterialProperty(type, value);
        }       

        
    }
}
