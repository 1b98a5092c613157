/*
 * Changes this object to match the current quality level from QualityManager, at startup and on
 * every change. The first settings entry listing the level wins. It may swap materials, or else
 * the shader, and it enables or disables the listed components. If no entry lists the level, the
 * object is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualityAdapter : MonoBehaviour {
    [System.Serializable]
    public class QualityValues {
        public List<QualityManager.Quality> _qualities;
        public Material[] _materials;
        public Shader _shader;
        public MonoBehaviour[] _enableComponents;
        public MonoBehaviour[] _disableComponents;
    }

    public List<QualityValues> _settings;

    void Awake() {
        QualityManager.OnQualityChanged += ChangeQuality;
        ChangeQuality(QualityManager.instance.quality);
    }

    void OnDestroy() {
        QualityManager.OnQualityChanged -= ChangeQuality;
    }

    void ChangeQuality(QualityManager.Quality quality) {
        foreach (QualityValues values in _settings) {
            // Entries are checked in list order and the first match returns, so later entries for
            // the same level are ignored.
            if (values._qualities.Contains(quality)) {
                if (!gameObject.activeSelf) {
                    gameObject.SetActive(true);
                }

                // A material array takes priority; the shader applies only when no materials are
                // given.
                if (values._materials != null && values._materials.Length > 0) {
                    renderer.materials = values._materials;
                } else if (values._shader != null) {
                    renderer.material.shader = values._shader;
                }

                foreach (MonoBehaviour comp in values._enableComponents) {
                    comp.enabled = true;
                }
                foreach (MonoBehaviour comp in values._disableComponents) {
                    comp.enabled = false;
                }

                return;
            }
        }

        // incompatible quality
        gameObject.SetActive(false);

    }
}
