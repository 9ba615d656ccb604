using System.Collections;
using UnityEngine;
using AlvoDex.Utility;

namespace AlvoDex.AlphabetPuzzle.Game
{
    [DisallowMultipleComponent]
    public class AlphabetBaloons : MonoBehaviour
    {
        private Vector3[] randomPos = new Vector3[5];
        [Header("Settings")]
        public bool isAlphabet;
        public Texture[] m_Texture;
        private Material m_Material;
        public AudioClip[] clips;
        public Sprite iconSprite;

        private SpriteRenderer m_SpriteRenderer;
        private SpriteRenderer tieSpriteRenderer;
        private SpriteRenderer iconSpriteRenderer;
        private Rigidbody2D m_Rigidbody2D;
        private Collider2D m_Collider;
        private ParticleSystem m_ParticleSystem;
        private ParticleSystem.EmissionModule em;
        private Renderer systemRenderer;

        private int randomCounter;


        int index;

        private void Start()
        {
            #region fill random vector 3

            // These are the fixed respawn points that the balloon returns to after popping or
            // leaving the top.
            randomPos[0] = new Vector3(51.56f, -21f, 0f);
            randomPos[1] = new Vector3(54.66f, -24f, 0f);
            randomPos[2] = new Vector3(48.460003f, -23f, 0f);
            randomPos[3] = new Vector3(57.56f, -25f, 0f);
            randomPos[4] = new Vector3(45.56f, -22f, 0f);

            #endregion
            m_Collider = GetComponent<Collider2D>();
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            m_ParticleSystem = GetComponent<ParticleSystem>();
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
            em = m_ParticleSystem.emission;
            systemRenderer = gameObject.GetComponent<ParticleSystemRenderer>();

            tieSpriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
            iconSpriteRenderer = transform.GetChild(1).GetComponent<SpriteRenderer>();
            if (isAlphabet) iconSpriteRenderer.sprite = iconSprite;

            if (clips != null)
                index = Random.Range(0, clips.Length);


            if (em.enabled) em.enabled = false;
            m_Rigidbody2D.angularDrag = 0.18f;
            // Negative gravity makes the balloon float upward. Popping sets gravity to 1 so the
            // particles' object falls.
            m_Rigidbody2D.gravityScale = -0.5f;

        }

        private void OnMouseDown()
        {
            // This local hides the field of the same name, so the texture choice never changes the
            // respawn slot.
            int randomCounter = Random.Range(0, m_Texture.Length);
            // A new material is made on each tap and destroyed after the pop ends.
            m_Material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
            m_Material.mainTexture = m_Texture[randomCounter];
            systemRenderer.material = m_Material;
            StartCoroutine(Boom());
        }

        /// <summary>
        /// تا زمانی که بالن های با حروف را بدست نیاوریم اگر بالن به مرز بالای بوم رسید دوباره به پایین برگشته تا فرصت شانس دیگری به بازیکن داده شود
        /// </summary>
        private void Update()
        {
            // At y above 21 the balloon respawns at a random lower point, so missed balloons come
            // back.
            if (gameObject.transform.position.y > 21)
            {
                randomCounter = Random.Range(0, randomPos.Length);
                this.ChangeTransform();
            }
        }

        /// <summary>
        /// این قسمت نحوه بالون ترکیدن را کنترل می کند
        /// </summary>
        private IEnumerator Boom()
        {
            m_SpriteRenderer.enabled = false;
            tieSpriteRenderer.enabled = false;
            iconSpriteRenderer.enabled = false;
            // Disabling the collider stops further taps during the 1.5 s pop, so Boom cannot
            // overlap itself.
            m_Collider.enabled = false;
            m_Rigidbody2D.gravityScale = 1;
            em.enabled = true;

            m_ParticleSystem.Play();

            if (isAlphabet)
                this.AddStar();
            if (clips != null)
                AudioManager.instance.PlaySFXClip(clips[index], false);


            randomCounter = Random.Range(0, randomPos.Length);
            yield return new WaitForSeconds(1.5f);
            m_ParticleSystem.Stop();
            em.enabled = false;
            ChangeTransform();

            Destroy(this.m_Material);
        }

        /// <summary>
        /// در این قسمت پس از ترکیده شدن به دلیل دیده نشدن اوجکت ما جایگاه آن را برابر جایگاه قبلی میکنیم و دوباره تمامی کامپوننت ها را بر 
        /// میگردانیم و الکتیویت آن ها را برمی گردانیم تا مشخصات عوجکت در اسکرین قابل دیدن باشند
        /// </summary>
        private void ChangeTransform()
        {

            gameObject.transform.position = new Vector3(randomPos[randomCounter].x, randomPos[randomCounter].y, randomPos[randomCounter].z);
            m_SpriteRenderer.enabled = true;
            tieSpriteRenderer.enabled = true;
            iconSpriteRenderer.enabled = true;
            m_Collider.enabled = true;
            m_Rigidbody2D.angularDrag = 0.18f;
            m_Rigidbody2D.gravityScale = -0.5f;

        }

        /// <summary>
        /// اگر شروف رشک خورده باشند باعث می شود یک عدد به ستاره های جمع آوری شده توسط بازیکن اضافه گردد
        /// </summary>
        private void AddStar()
        {
            // Stars are capped at 10. Popping more letter balloons after that does nothing.
            if (AlphabetPuzzleManager.Instance.starsCurrentCount < 10)
                AlphabetPuzzleManager.Instance.starsCurrentCount++;
        }
    }
}
