/*
 * Fires each configured skill's UnityEvent on its own repeating timer. Each skill's cronometro
 * counts up while the skill is active and triggers the event when it reaches intervalo, then
 * restarts from zero. The public methods find skills by nome to reset or toggle them.
 */
using UnityEngine;
using UnityEngine.Events;

public class BossSkillManager : MonoBehaviour
{
    [System.Serializable]
    public class BossSkill
    {
        public string nome;
        [Tooltip("Tempo entre um uso e outro")]
        public float intervalo = 10f;
        [Tooltip("Executa ao iniciar a luta")]
        public bool executarNoInicio = false;
        [Tooltip("Não executa novamente enquanto estiver em cooldown")]
        public bool ativo = true;
        public UnityEvent habilidade;

        [HideInInspector]
        public float cronometro;
    }

    [Header("Lista de Habilidades")]
    public BossSkill[] habilidades;

    void Start()
    {
        foreach (BossSkill skill in habilidades)
        {
            // Starting at intervalo makes the skill fire on the first Update; otherwise the first
            // use comes one full interval later, for example after 10 s.
            skill.cronometro = skill.executarNoInicio ? skill.intervalo : 0f;
        }
    }

    void Update()
    {
        foreach (BossSkill skill in habilidades)
        {
            // An inactive skill's timer is frozen, not reset, so reactivating it resumes from
            // where it stopped.
            if (!skill.ativo)
                continue;

            skill.cronometro += Time.deltaTime;

            if (skill.cronometro >= skill.intervalo)
            {
                // Reset to zero rather than reduced by intervalo, so any time beyond the interval
                // in that frame is dropped.
                skill.cronometro = 0f;
                skill.habilidade.Invoke();
            }
        }
    }

    // Permite reiniciar o tempo de uma habilidade
    public void ReiniciarCooldown(string nome)
    {
        foreach (BossSkill skill in habilidades)
        {
            // Only the first skill with a matching name is reset, while AtivarSkill and
            // DesativarSkill change every match.
            if (skill.nome == nome)
            {
                skill.cronometro = 0f;
                return;
            }
        }
    }

    // Ativar habilidade em runtime
    public void AtivarSkill(string nome)
    {
        foreach (BossSkill skill in habilidades)
        {
            if (skill.nome == nome)
                skill.ativo = true;
        }
    }

    // Desativar habilidade em runtime
    public void DesativarSkill(string nome)
    {
        foreach (BossSkill skill in habilidades)
        {
            if (skill.nome == nome)
                skill.ativo = false;
        }
    }
}
