using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace TeldeVik.Scripting.Types
{
    public class SMaterial
    {
        private readonly Material material;

        internal SMaterial(Material material)
        {
            this.material = material;
        }

        internal Material ToUnityMaterial()
        {
            return material;
        }
        
        public SMaterial Instantiate()
        {
            return new SMaterial(UnityEngine.Object.Instantiate(material));
        }

        public string Name
        {
            get { return material.name; }
            set { material.name = value; }
        }

        public void SetFloat(string key, float value)
        {
            material.SetFloat(key, value);
        }

        public float GetFloat(string key)
        {
            return material.GetFloat(key);
        }

        public void SetColor(string key, SColor color)
        {
            material.SetColor(key, color.ToUnityColor());
        }

        public void SetColor(string key, float r, float g, float b, float a)
        {
            material.SetColor(key, new Color(r, g, b, a));
        }

        public SColor GetColor(string key)
        {
            return new SColor(material.GetColor(key));
        }

        public void SetColor32(string key, byte r, byte g, byte b, byte a)
        {
            // ReSharper disable once RedundantCast
            material.SetColor(key, (Color)new Color32(r,g,b,a));
        }

        public void SetInt(string key, int value)
        {
            material.SetInt(key, value);
        }

        public int GetInt(string key)
        {
            return material.GetInt(key);
        }

        public void SetTexture(string key, SResource value)
        {
            if (value.Object is Texture)
            {
                if (value.Object != null)
                {
                    material.SetTexture(key, (Texture)value.Object);
                    return;
                }
            }
            ScriptingRuntimeBaseInternal.ReportFault($"Cannot update Material with texture {key} as resource is not a Texture object.");
        }

        public SResource GetTexture(string key)
        {
            return new SResource
            {
                Name = "Retrieved Texture",
                Object = material.GetTexture(key)
            };
        }

        public void SetTextureOffset(string key, float x, float y)
        {
            material.SetTextureOffset(key, new Vector2(x,y));
        }

        public void SetTextureScale(string key, float x, float y)
        {
            material.SetTextureScale(key, new Vector2(x, y));
        }

        public void SetVector(string key, SVector value)
        {
            material.SetVector(key, new Vector4(value.X, value.Y, value.Z));
        }
    }
}
