/*
 * Animates a UI Text counting up from a start value to a target. It updates every 0.02 seconds
 * with steps that shrink as the value nears the target, so large numbers finish quickly while the
 * last digits still tick visibly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DGAnimation : DGSingleton<DGAnimation>
{
    #region Numeric Animation

    public void IncreaseUiNumber(Text txt, long max, string format = "#,#0", long value = 0)
    {
        // The coroutine is started on Instance rather than on this component.
        StartCoroutine(Instance._increaseNumber(txt, max, format, value));
    }

    IEnumerator _increaseNumber(Text txt, long max, string format, long value = 0)
    {
        yield return new WaitForSeconds(0.02f);

        if (value < max)
        {
            // Both chains can add in one step: far from max a step adds 2222222 plus 222. With max
            // 50 and start 0, steps go +3 up to 42, then +1 up to 49, then value snaps to 50.
            if (value + 10000000 < max)
            {
                value += 2222222;
            }
            else if (value + 1000000 < max)
            {
                value += 222222;
            }
            else if (value + 100000 < max)
            {
                value += 22222;
            }
            else if (value + 10000 < max)
            {
                value += 2222;
            }

            if (value + 1000 < max)
            {
                value += 222;
            }
            else if (value + 100 < max)
            {
                value += 22;
            }
            else if (value + 10 < max)
            {
                value += 3;
            }
            else if (value + 1 < max)
            {
                value += 1;
            }
            else
            {
                value = max;
            }

            txt.text = value.ToString(format);

            // Each step starts a new coroutine instead of looping; the else branch ends the chain
            // by writing max, which also happens at once when value starts at or above max.
            StartCoroutine(_increaseNumber(txt, max, format, value));
        }
        else
        {
            txt.text = max.ToString(format);
        }
    }

    #endregion
}
