// Stand-in for libobjc, CoreGraphics, UIKit and SockPuppetGizmo entry points: each export calls a function the managed runtime registers.
#include <stdint.h>

typedef struct { float width, height; } stub_size;

static void *fns[16];

void objcstub_register (int index, void *fn)
{
	if (index >= 0 && index < 16)
		fns[index] = fn;
}

void *class_getInstanceMethod (void *cls, void *sel)
{
	return ((void *(*) (void *, void *)) fns[0]) (cls, sel);
}

void *class_getClassMethod (void *cls, void *sel)
{
	return ((void *(*) (void *, void *)) fns[1]) (cls, sel);
}

void *method_getImplementation (void *method)
{
	return ((void *(*) (void *)) fns[2]) (method);
}

void *method_setImplementation (void *method, void *imp)
{
	return ((void *(*) (void *, void *)) fns[3]) (method, imp);
}

void objc_setAssociatedObject (void *obj, void *key, void *value, int policy)
{
	((void (*) (void *, void *, void *, int)) fns[4]) (obj, key, value, policy);
}

void *objc_getAssociatedObject (void *obj, void *key)
{
	return ((void *(*) (void *, void *)) fns[5]) (obj, key);
}

void *_UICreateScreenUIImage (void)
{
	return ((void *(*) (void)) fns[6]) ();
}

void *SPGenerateViewHierarchyFromPlist (void *plist, void *fileName, void *unknown1, void *rootId, void *unknown2, int64_t variant)
{
	return ((void *(*) (void *, void *, void *, void *, void *, int64_t)) fns[7]) (plist, fileName, unknown1, rootId, unknown2, variant);
}

void *CGFontRetain (void *font)
{
	return font;
}

void *CGDataProviderRetain (void *provider)
{
	return provider;
}

/* Implementation slots: distinct native functions, each handing its own number to the managed dispatcher,
   so that an implementation pointer taken from one class's method keeps calling that class's member. */
#define SLOT_I(n) static void *slot_i_##n (void *a, void *b, void *c, void *d, void *e, void *f) \
	{ return ((void *(*) (int, void *, void *, void *, void *, void *, void *)) fns[8]) (n, a, b, c, d, e, f); }
#define SLOT_S(n) static stub_size slot_s_##n (void *a, void *b) \
	{ return ((stub_size (*) (int, void *, void *)) fns[9]) (n, a, b); }
#define ADDR_I(n) slot_i_##n,
#define ADDR_S(n) slot_s_##n,
#define D16(M, p) M(p##0) M(p##1) M(p##2) M(p##3) M(p##4) M(p##5) M(p##6) M(p##7) \
	M(p##8) M(p##9) M(p##a) M(p##b) M(p##c) M(p##d) M(p##e) M(p##f)
#define D256(M) D16(M, 0x0) D16(M, 0x1) D16(M, 0x2) D16(M, 0x3) D16(M, 0x4) D16(M, 0x5) D16(M, 0x6) D16(M, 0x7) \
	D16(M, 0x8) D16(M, 0x9) D16(M, 0xa) D16(M, 0xb) D16(M, 0xc) D16(M, 0xd) D16(M, 0xe) D16(M, 0xf)

D256(SLOT_I)
D256(SLOT_S)

static void *slots_i[] = { D256(ADDR_I) };
static void *slots_s[] = { D256(ADDR_S) };

void *objcstub_slot (int family, int index)
{
	if (index < 0 || index >= 256)
		return 0;
	return family == 0 ? slots_i[index] : slots_s[index];
}
